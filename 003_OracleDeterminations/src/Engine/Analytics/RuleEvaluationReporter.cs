/*
 * Records the value and relevance of each expression marker reached during backward chaining into
 * one RuleEvaluation, which GetResult returns. The m_EnteredRoot flag lets the first relationship,
 * relationship item or attribute entered since the last reset be descended into (Enter returns
 * true). Any later one reached before the matching Leave goes to the empty mark methods instead
 * and Enter returns false. StartBackwardChain and every Leave method clear the flag.
 */
namespace Oracle.Determinations.Engine.Analytics
{
	using Oracle.Determinations.Engine.Local;
	using Oracle.Determinations.Engine.Local.Eval;
	using Oracle.Determinations.Masquerade.Lang;


	/// <summary>
	/// Record the evaluation of a rule.
	/// </summary>
	internal class RuleEvaluationReporter : BackwardChainReporter
	{
		/// <summary>
		/// True once the root node has been entered. Until something clears it, every further Enter
		/// call is treated as a nested node.
		/// </summary>
		private bool m_EnteredRoot;

		/// <summary>
		/// result of evaluation
		/// </summary>
		private RuleEvaluation m_Result = new RuleEvaluation();

		internal RuleEvaluationReporter() : base()
		{
		}

		/// <returns> result </returns>
		internal virtual RuleEvaluation GetResult()
		{
			return m_Result;
		}

		public virtual void StartBackwardChain(LocalEntityInstance instance)
		{
			m_EnteredRoot = false;
		}

		public virtual void EndBackwardChain()
		{
		}

		public virtual BackwardChainFlags GetFlags()
		{
			// Relevance is requested so that EnterExpression can store HasRelevance for each
			// marker.
			return BackwardChainFlags.ALL_WITH_RELEVANCE;
		}

		public virtual void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Expression[] subExpressions, bool invisible, Relevance relevance)
		{
		}

		public virtual void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance)
		{
		}

		public virtual bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext, Relevance relevance)
		{
			// The marker is evaluated on the spot with the chain's context, so its value is
			// captured even though the chain is not entered below it.
			object value = expr.Evaluate(evalContext, instance);
			m_Result.ReportMarker(expr, new MarkerEvaluation(value, relevance.HasRelevance()));
			// False is the same answer given to non-root nodes.
			return false;
		}

		public virtual void LeaveExpression()
		{
		}

		public virtual bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance)
		{
			if (!m_EnteredRoot)
			{
				m_EnteredRoot = true;
				return true;
			}
			// A nested relationship goes to the mark method, which records nothing here, and is
			// not entered.
			MarkRelationshipInstance(instance, relationship, null, invisible, relevance);
			return false;
		}

		public virtual void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible)
		{
			// Clearing the flag makes the next Enter call count as a new root.
			m_EnteredRoot = false;
		}

		public virtual bool EnterRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance)
		{
			if (!m_EnteredRoot)
			{
				/// <summary>
				/// First request - not a marker.
				/// </summary>
				m_EnteredRoot = true;
				return true;
			}
			/// <summary>
			/// Otherwise record the marker.
			/// </summary>
			MarkRelationshipInstance(instance, relationship, null, invisible, relevance);
			return false;
		}

		public virtual void LeaveRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible)
		{
			m_EnteredRoot = false;
		}

		public virtual bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Relevance relevance)
		{
			if (!m_EnteredRoot)
			{
				m_EnteredRoot = true;
				return true;
			}
			MarkAttributeInstance(instance, attr, invisible, relevance);
			return false;
		}

		public virtual void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible)
		{
			m_EnteredRoot = false;
		}

		public virtual void MarkExpressionFailure(LocalEntityInstance instance)
		{
		}
	}
}
