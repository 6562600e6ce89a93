/*
 * Counts, for each temporal slice, how many relationship targets have a boolean qualifier that
 * holds. EvaluateSlice folds each target's selector into its qualifier value and passes the
 * combined values to the shared uncertain/null guard. That guard calls back
 * EvaluateSliceNonConditional to count TRUE values. The combined relevance is then mapped back
 * onto the original selector and qualifier slots.
 */
using System;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using String = System.String;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// <c>InstanceCount</c> represents a count operation
	/// (that is, the number of instances on the other side of a
	/// relationship with a given characteristic).
	/// </summary>
    public sealed class ExpressionInstanceCount : RelationshipExpression, NonConditionalSliceEvaluator
	{
		public ExpressionInstanceCount(RelationshipRef relationship, Expression qualifier)
			: base(relationship, qualifier)
		{
			// The bitwise test accepts any value type whose bits include BOOLEAN.
			if ((qualifier.GetValueType() & HaleyType.BOOLEAN) == 0)
			{
				throw new IllegalArgumentException("Qualifier for instance count must be boolean");
			}
		}

		public ExpressionInstanceCount(RelationshipRef relationship, Expression qualifier, string scopeId)
			: base(relationship, qualifier, scopeId)
		{
			if (relationship == null)
			{
				throw new NullPointerException("Relationship for instance count should not be null");
			}
			if ((qualifier.GetValueType() & HaleyType.BOOLEAN) == 0)
			{
				throw new IllegalArgumentException("Qualifier for instance count must be boolean");
			}
		}

		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			// This drops the per-target selector slots. For example, 3 targets with one qualifier
			// turn 6 parameters into 3 values, one per target.
			var combinedParams = CombineSelectors(Params, 0, false);
			var combinedRelevance = relevance == null ? null : Relevance.Create(combinedParams.Length);
			object result = ExpressionEvaluation.EvaluateNonConditionalFunction(instance, startDate, endDate, combinedParams, combinedRelevance, this);
			if (relevance != null)
			{
				// Only the qualifier slot of the combined relevance is carried back, and it is
				// split between each target's selector and qualifier.
				ExtractSelectorRelevance(Params, 0, false, combinedRelevance, relevance);
			}
			return result;
		}

		public object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			int trueCount = 0;
			for (int i = 0; i < Params.Length; ++i)
			{
				// No element is null or Uncertain here, because the guard returns before calling
				// this in those cases. With no targets the count is 0.
				if (Params[i].Equals(Oracle.Determinations.Masquerade.Lang.Boolean.TRUE))
				{
					++trueCount;
				}
			}
			return new Oracle.Determinations.Masquerade.Lang.Double(trueCount);
		}

		/// <summary>Returns a NUMBER</summary>
		public override sbyte GetValueType()
		{
			return HaleyType.NUMBER;
		}

		public override string ToString()
		{
			return "ExpressionInstanceCount { relationship = '" + m_RelationshipRef + ", condition = '" + m_RelationshipSubExpressions[0] + " }";
		}
	}
}
