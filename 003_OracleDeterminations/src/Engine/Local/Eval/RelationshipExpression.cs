/*
 * Evaluates expressions across the targets of a relationship by flattening everything into one
 * parameter array. Non-relationship values computed on the owning instance come first. Then, for
 * each possible target, a selector value is followed by that target's subexpression values.
 * Evaluate and BackwardChain both build this layout and pass it, with a matching slice mask, to
 * TemporalEvaluation. Subclasses implement EvaluateSlice over the layout and can use
 * CombineSelectors, CombineRelevance and ExtractSelectorRelevance to fold selectors into a
 * condition and carry relevance back. All index arithmetic relies on the targets being walked in
 * the same list order each time.
 */
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using List = Oracle.Determinations.Masquerade.Util.List;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// <c>RelationshipExpression</c> represents an operation over
	/// relationship contents.
	/// </summary>
	/// <remarks>
	/// <c>RelationshipExpression</c> represents an operation over
	/// relationship contents.  One or more expressions are evaluated
	/// through this relationship with each relationship target taking
	/// on the role of this entity instance.
	/// </remarks>
    public abstract class RelationshipExpression : Expression, Serializable, SliceEvaluator
    {
	   /// <summary>
	   /// Evaluated once against the owning instance; their values open the expanded parameter
	   /// array.
	   /// </summary>
	   protected internal readonly Expression[] m_NonRelationshipExpressions;
	   protected internal readonly RelationshipRef m_RelationshipRef;
	   /// <summary>
	   /// Evaluated once per relationship target, with that target taking the place of the
	   /// instance.
	   /// </summary>
	   protected internal readonly Expression[] m_RelationshipSubExpressions;
	   /// <summary>
	   /// When non-null, each target's subexpressions run in a child EvaluationContext that binds
	   /// this id to the target. When null, they share the caller's context.
	   /// </summary>
	   protected internal readonly string m_ScopeId;

        /// <summary>
        /// The shorter constructors supply no non-relationship expressions and, unless one is
        /// given, a null scope id.
        /// </summary>
        public RelationshipExpression(RelationshipRef relationshipRef, Expression subExpression)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, new[] { subExpression }, null)
        {

        }

        public RelationshipExpression(RelationshipRef relationshipRef, Expression subExpression, string scopeId)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, new[] { subExpression }, scopeId)
        {

        }

        public RelationshipExpression(RelationshipRef relationshipRef, Expression subExpression1, Expression subExpression2)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, new[] { subExpression1, subExpression2 }, null)
        {

        }

        public RelationshipExpression(RelationshipRef relationshipRef, Expression subExpression1, Expression subExpression2, string scopeId)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, new[] { subExpression1, subExpression2 }, scopeId)
        {

        }

        public RelationshipExpression(RelationshipRef relationshipRef, Expression[] subExpressions)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, subExpressions, null)
        {

        }

        public RelationshipExpression(RelationshipRef relationshipRef, Expression[] subExpressions, string scopeId)
            : this(ExpressionEvaluation.EMPTY_EXPRESSIONS, relationshipRef, subExpressions, scopeId)
        {

        }

        public RelationshipExpression(Expression[] nonRelationshipExpressions, RelationshipRef relationshipRef, Expression[] relationshipSubExpressions)
            : this(nonRelationshipExpressions, relationshipRef, relationshipSubExpressions, null)
        {

        }

        public RelationshipExpression(Expression[] nonRelationshipExpressions, RelationshipRef relationshipRef, Expression[] relationshipSubExpressions, string scopeId)
        {
            // Nulls are rejected here so that later loops can index the arrays without checks. The
            // arrays are stored as given.
            if (nonRelationshipExpressions == null || relationshipRef == null || relationshipSubExpressions == null)
                throw new IllegalArgumentException("illegal null parameter");
            for (int i = 0; i < nonRelationshipExpressions.Length; ++i)
            {
                if (nonRelationshipExpressions[i] == null)
                    throw new NullPointerException("Non-relationship expression " + i + " cannot be null");
            }
            for (int i = 0; i < relationshipSubExpressions.Length; ++i)
            {
                if (relationshipSubExpressions[i] == null)
                    throw new NullPointerException("Relationship subexpression " + i + " cannot be null");
            }
            m_NonRelationshipExpressions = nonRelationshipExpressions;
            m_RelationshipRef = relationshipRef;
            m_RelationshipSubExpressions = relationshipSubExpressions;
            m_ScopeId = scopeId;
        }

        /// <summary>
        /// Builds the expanded parameters and mask for every possible target and passes itself as
        /// the slice evaluator.
        /// </summary>
        public virtual object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
        {
            LocalRelationship actualRel = m_RelationshipRef.GetRelationship();
            var targetInstances = actualRel.GetPossibleTargets(instance, actualRel.IsInferred());
            object[] Params = GetExpandedParameters(evalContext, instance, targetInstances);
            bool[] valueMask = GetExpandedSliceMask(targetInstances.Size());
            return TemporalEvaluation.EvaluateWithSlices(instance, Params, valueMask, this);
        }

        public abstract object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance);

        /// <exception cref="Oracle.Determinations.Engine.Local.Eval.BackwardChainInterruptException"/>
		public virtual void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
		{
			LocalRelationship actualRel = m_RelationshipRef.GetRelationship();
			DecisionReportFilterResult reportFilter = m_RelationshipRef.GetSilentInvisible(evalContext, instance);
			// Unlike Evaluate, which uses IsInferred, this decides inferred by whether the proving
			// rule is a RelationshipRule.
			bool inferred = actualRel.GetProvingRule() is RelationshipRule;
			var targetInstances = actualRel.GetPossibleTargets(instance, inferred);
			Relevance[] relevance = null;
			int relevanceIndex = 0;
			// With any flags other than ALL, relevance for every slot is computed by running the
			// slice evaluation in backward-chaining mode. With ALL, relevance stays null and every
			// child gets Relevance.ALWAYS.
			if (reporter.GetFlags() != BackwardChainFlags.ALL)
			{
				var Params = GetExpandedParameters(evalContext, instance, targetInstances);
				var valueMask = GetExpandedSliceMask(targetInstances.Size());
				relevance = Relevance.Create(Params.Length);
				TemporalEvaluation.BackwardChainWithSlices(instance, expressionRelevance, Params, valueMask, this, relevance);
			}
			// relevanceIndex walks the flat layout in step with GetExpandedParameters. After this
			// loop it points at the first target's selector.
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				Relevance currentRelevance = relevance == null ? Relevance.ALWAYS : relevance[relevanceIndex];
				if (currentRelevance.HasRelevance() || reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE)
				{
					m_NonRelationshipExpressions[i].BackwardChain(evalContext, instance, reporter, currentRelevance);
				}
				++relevanceIndex;
			}
			LocalEntityInstance[] targetInstancesLocal = new LocalEntityInstance[targetInstances.Size()];
			for (int i = 0; i < targetInstances.Size(); ++i)
			{
				targetInstancesLocal[i] = ((RelationshipTarget)targetInstances.Get(i)).instance;
			}
			Relevance[] instanceRelevance = null;
			if (reporter.GetFlags() != BackwardChainFlags.ALL)
			{
				instanceRelevance = new Relevance[targetInstancesLocal.Length];
				// Selectors sit every S+1 slots. For example, with 1 non-relationship expression
				// and 2 subexpressions, targets 0, 1 and 2 take relevance 1, 4 and 7.
				int indexShift = m_RelationshipSubExpressions.Length + 1;
				for (int i = 0; i < instanceRelevance.Length; ++i)
				{
					instanceRelevance[i] = relevance[relevanceIndex + i * indexShift];
				}
			}
			// The relationship reports its own items using the selector relevance, which is null
			// under ALL flags.
			actualRel.BackwardChainItems(instance, reporter, reportFilter.IsSilent(), reportFilter.IsInvisible(), expressionRelevance, targetInstancesLocal, instanceRelevance);
			Iterator it = targetInstances.Iterator();
			while (it.HasNext())
			{
				var target = (RelationshipTarget)it.Next();
				// The scoped context is built as in GetExpandedParameters, so each child is
				// chained in the context it was evaluated in.
				EvaluationContext instanceContext = (m_ScopeId == null ? evalContext : new EvaluationContext(evalContext, m_ScopeId, target.instance));
				// Steps past this target's selector slot, which BackwardChainItems already used.
				++relevanceIndex;
				for (int i = 0; i < m_RelationshipSubExpressions.Length; ++i)
				{
					Relevance currentRelevance = relevance == null ? Relevance.ALWAYS : relevance[relevanceIndex];
					if (currentRelevance.HasRelevance() || reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE)
					{
						m_RelationshipSubExpressions[i].BackwardChain(instanceContext, target.instance, reporter, currentRelevance);
					}
					++relevanceIndex;
				}
			}
			if (relevance != null && relevanceIndex != relevance.Length)
			{
				throw new IllegalStateException("Should have processed all of the parameters at this point");
			}
		}

        public abstract sbyte GetValueType();

		public virtual short GetFeatures()
		{
			return Features.DEFAULT;
		}

		/// <summary>
		/// An override must give one flag per non-relationship expression followed by one per
		/// subexpression, because GetExpandedSliceMask reads it that way. Returning null makes the
		/// expanded mask null as well.
		/// </summary>
		public virtual bool[] GetTemporalSliceMask()
		{
			return null;
		}

		/// <summary>
		/// This builds a mask with the same shape as GetExpandedParameters, with each selector
		/// slot set to true so that it is sliced like the default. For example, 2
		/// non-relationship expressions, 2 subexpressions and 3 targets give a mask of length 11.
		/// </summary>
		protected internal virtual bool[] GetExpandedSliceMask(int instanceCount)
		{
			var valueMask = GetTemporalSliceMask();
			if (valueMask == null)
			{
				return null;
			}
			int index = 0;
			int max = m_NonRelationshipExpressions.Length + (1 + m_RelationshipSubExpressions.Length) * instanceCount;
			var expanded = new bool[max];
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				expanded[index++] = valueMask[i];
			}
			for (int i = 0; i < instanceCount; ++i)
			{
				expanded[index++] = true;
				for (int j = 0; j < m_RelationshipSubExpressions.Length; ++j)
				{
					expanded[index++] = valueMask[m_NonRelationshipExpressions.Length + j];
				}
			}
			return expanded;
		}

		protected internal virtual object[] GetExpandedParameters(EvaluationContext evalContext, LocalEntityInstance instance, List targetInstances)
		{
			// For example, 2 non-relationship expressions, 1 subexpression and 3 targets give 2 +
			// 2*3 = 8 slots.
			int max = m_NonRelationshipExpressions.Length + (1 + m_RelationshipSubExpressions.Length) * targetInstances.Size();
			var expanded = new object[max];
			int index = 0;
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				expanded[index++] = m_NonRelationshipExpressions[i].Evaluate(evalContext, instance);
			}
			EvaluationContext instanceContext = evalContext;
			Iterator it = targetInstances.Iterator();
			while (it.HasNext())
			{
				var relTarget = (RelationshipTarget)it.Next();
				// The selector slot holds the relationship's isTarget value rather than an
				// evaluated expression.
				expanded[index++] = relTarget.isTarget;
				if (m_ScopeId != null)
				{
					instanceContext = new EvaluationContext(evalContext, m_ScopeId, relTarget.instance);
				}
				for (int i = 0; i < m_RelationshipSubExpressions.Length; ++i)
				{
					expanded[index++] = m_RelationshipSubExpressions[i].Evaluate(instanceContext, relTarget.instance);
				}
			}
			if (index != expanded.Length)
			{
				throw new IllegalStateException("Value array should have been fully populated");
			}
			return expanded;
		}

		/// <summary>
		/// Removes each target's selector slot and folds the selector into the subexpression at
		/// conditionIndex through PremiseAndOr, negating the condition first when asked. Other
		/// subexpression values pass through unchanged. The target count comes from the array
		/// length: 8 parameters with 2 non-relationship expressions and 1 subexpression give
		/// (8-2)/2 = 3 targets and a 5-element result.
		/// </summary>
		protected internal virtual object[] CombineSelectors(object[] Params, int conditionIndex, bool negateCondition)
		{
			int instanceCount = (Params.Length - m_NonRelationshipExpressions.Length) / (m_RelationshipSubExpressions.Length + 1);
			var combined = new object[Params.Length - instanceCount];
			int paramIndex = 0;
			int combinedIndex = 0;
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				combined[combinedIndex++] = Params[paramIndex++];
			}
			while (paramIndex < Params.Length)
			{
				var selector = Params[paramIndex++];
				for (int i = 0; i < m_RelationshipSubExpressions.Length; ++i)
				{
					object newValue = Params[paramIndex];
					if (i == conditionIndex)
					{
						if (negateCondition)
						{
							// Only the condition is negated, never the selector.
							newValue = PremiseNot.Evaluate(newValue);
						}
						newValue = PremiseAndOr.EvaluateSlice(1, null, null, new[] { selector, newValue }, null);
					}
					combined[combinedIndex++] = newValue;
					++paramIndex;
				}
			}
			if (paramIndex != Params.Length || combinedIndex != combined.Length)
			{
				throw new IllegalStateException("Should have reached the end of both arrays");
			}
			return combined;
		}

		/// <summary>
		/// Produces relevance in the same shape as the output of CombineSelectors. Non-condition
		/// slots reuse the caller's Relevance objects, so relevance set on them lands in the
		/// original array. Each condition slot gets a fresh object, because it stands for the
		/// folded selector and condition together.
		/// </summary>
		protected internal virtual Relevance[] CombineRelevance(Relevance[] relevance, int conditionIndex)
		{
			if (relevance == null)
			{
				return null;
			}
			int instanceCount = (relevance.Length - m_NonRelationshipExpressions.Length) / (m_RelationshipSubExpressions.Length + 1);
			var combined = new Relevance[relevance.Length - instanceCount];
		    int relevanceIndex = 0;
		    int combinedIndex = 0;
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				combined[combinedIndex++] = relevance[relevanceIndex++];
			}
			while (combinedIndex < combined.Length)
			{
				// Steps past the target's selector slot.
				++relevanceIndex;
				for (int i = 0; i < m_RelationshipSubExpressions.Length; ++i)
				{
					if (i == conditionIndex)
					{
						combined[combinedIndex] = new Relevance();
					}
					else
					{
						combined[combinedIndex] = relevance[relevanceIndex];
					}
					++relevanceIndex;
					++combinedIndex;
				}
			}
			return combined;
		}

		/// <summary>
		/// For each target, re-runs the same PremiseAndOr combination over the date range recorded
		/// on the combined condition slot, this time with the selector's and condition's own
		/// relevance. This shares the folded value's relevance out between the two original slots.
		/// Targets whose combined condition has no relevance are left untouched.
		/// </summary>
		protected internal virtual void ExtractSelectorRelevance(object[] Params, int conditionIndex, bool negateCondition, Relevance[] combinedRelevance, Relevance[] relevance)
		{
		    int paramIndex = m_NonRelationshipExpressions.Length;
			int combinedIndex = m_NonRelationshipExpressions.Length;
			while (combinedIndex < combinedRelevance.Length)
			{
				object selector = Params[paramIndex];
				object value = Params[paramIndex + 1 + conditionIndex];
				if (negateCondition)
				{
					// Negation is repeated as in CombineSelectors, so the replayed combination
					// sees the same inputs.
					value = PremiseNot.Evaluate(value);
				}
				Relevance selectorRelevance = relevance[paramIndex];
				Relevance valueRelevance = relevance[paramIndex + 1 + conditionIndex];
				var combined = combinedRelevance[combinedIndex + conditionIndex];
				if (combined.HasRelevance())
				{
					PremiseAndOr.EvaluateSlice(1, combined.GetStartDate(), combined.GetEndDate(), new[] { selector, value }, new[] { selectorRelevance, valueRelevance });
				}
				// The strides differ by one because the combined array has no selector slot.
				paramIndex += (m_RelationshipSubExpressions.Length + 1);
				combinedIndex += m_RelationshipSubExpressions.Length;
			}
			if (paramIndex != relevance.Length || combinedIndex != combinedRelevance.Length)
			{
				throw new IllegalStateException("Should have reached the end of both arrays");
			}
		}

		/// <summary>
		/// Non-relationship expressions are always visited. Relationship subexpressions are visited
		/// only when the visitor agrees to enter the relationship, and LeaveRelationship is called
		/// only in that case.
		/// </summary>
		public virtual void AcceptChildren(ExpressionVisitor visitor, object arg)
		{
			for (int i = 0; i < m_NonRelationshipExpressions.Length; ++i)
			{
				visitor.VisitExpression(m_NonRelationshipExpressions[i], arg);
			}
			var relationship = m_RelationshipRef.GetRelationship();
			if (visitor.EnterRelationship(relationship, true, arg))
			{
				for (int i = 0; i < m_RelationshipSubExpressions.Length; ++i)
				{
					visitor.VisitExpression(m_RelationshipSubExpressions[i], arg);
				}
				visitor.LeaveRelationship(relationship, arg);
			}
		}
	}
}
