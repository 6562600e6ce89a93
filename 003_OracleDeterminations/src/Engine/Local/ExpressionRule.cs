namespace Oracle.Determinations.Engine.Local
{
	using Oracle.Determinations.Engine.Local.Eval;
	using Oracle.Determinations.Masquerade.Lang;
	using Oracle.Determinations.Masquerade.Util;

	/// <summary>
	/// A rule that asserts an attribute value to be derived if an expression is true
	/// in the current situation.
	/// </summary>
	internal sealed class ExpressionRule : AbstractRule, System.ICloneable
	{
		/// <summary>
		/// Creates a rule.
		/// </summary>
		/// <param name="entity"> archetype for the attribute that this rule matches
		/// against </param>
		public ExpressionRule(LocalEntity entity) : base(entity)
		{
		}

		/// <summary>
		/// Sets the condition as an expression.
		/// </summary>
		/// <param name="condition"> must be an expression evaluating to boolean </param>
		public void SetCondition(Expression condition)
		{
			// Any expression whose type includes the boolean bit is accepted.
			if ((condition.GetValueType() & HaleyType.BOOLEAN) != 0)
			{
			  m_Condition = condition;
			}
			else
			{
			  throw new IllegalArgumentException("Condition for expression rule value must be boolean: " + condition.ToString() + " (expression rule)");
			}
		}

		/// <summary>
		/// Sets the scope identifier that applies externally to the
		/// condition.
		/// </summary>
		public void SetScopeId(string scopeId)
		{
			m_ScopeId = scopeId;
		}

		/// <summary>
		/// Sets the result handler.
		/// </summary>
		public void SetResultHandler(ExpressionResultHandler handler)
		{
		  m_ResultHandler = handler;
		}

		/// <summary>
		/// With no condition the handler still runs and receives a null result, so the handler must
		/// tolerate null.
		/// </summary>
		protected internal override void Think(LocalEntityInstance instance)
		{
			object result;
			if (m_Condition != null)
			{
			  // Without a scope id the condition is evaluated with a null context.
			  EvaluationContext scopeContext = null;

			  /// <summary>
			  /// Does a rule have a scope? </summary>
			  if (m_ScopeId != null)
			  {
				/// <summary>
				/// Yes.
				/// </summary>
				scopeContext = new EvaluationContext(null, m_ScopeId, instance);
			  }

			  // The scope context wraps this instance under the rule's scope id so the condition
			  // resolves against that scope.
			  result = m_Condition.Evaluate(scopeContext, instance);
			}
			else
			{
			  result = null;
			}
			// The result handler is optional; without one the evaluated result is discarded.
			if (m_ResultHandler != null)
			{
			  m_ResultHandler.SetValue(instance, this, result);
			}
		}

		/// <summary>
		/// For backwards chaining 
		/// </summary>
		/// <param name="instance"> </param>
		/// <param name="reporter"> </param>
	   /// <param name="ruleRelevance"> the context in which this rule is being invoked </param>
		public override void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter, Relevance ruleRelevance)
		{
		   // The scope context is built the same way as in Think so that backward chaining follows
		   // the same scope as forward evaluation.
		   EvaluationContext scopeContext = null;

		   /// <summary>
		   /// Does the rule have a scope? </summary>
		   if (m_ScopeId != null)
		   {
			  /// <summary>
			  /// Yes.
			  /// </summary>
			  scopeContext = new EvaluationContext(null, m_ScopeId, instance);
		   }

		   if (m_Condition != null)
		   {
			  m_Condition.BackwardChain(scopeContext, instance, reporter, ruleRelevance);
		   }
		}

		public override void VisitExpressions(ExpressionVisitor visitor, object arg)
		{
			if (m_Condition != null)
			{
				visitor.VisitExpression(m_Condition, arg);
			}
		}

		public override List GetProvedObjects()
		{
			// This rule proves no objects of its own; its result reaches the engine only through
			// the result handler.
			return Collections.EMPTY_LIST;
		}

		public object Clone()
		{
		  // Shallow copy: the clone shares the condition expression and result handler with this
		  // rule.
		  return MemberwiseClone();
		}

		//
		// Fields
		//

		/// <summary>
		/// The condition of the rule.
		/// </summary>
		private Expression m_Condition;

		/// <summary>
		/// The scope identified external to the condition.
		/// </summary>
		private string m_ScopeId;

		/// <summary>
		/// The callback to handle the result of the rule.
		/// </summary>
		private ExpressionResultHandler m_ResultHandler;

	}

}
