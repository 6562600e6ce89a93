/*
 * Totals an expression over the related instances that pass a boolean qualifier, one time slice at
 * a time. The constructors reject a summed expression that is not number or currency and a
 * qualifier that is not boolean, so evaluation only sees summable values. EvaluateSlice pairs up
 * the selector values and feeds each pair to a SumEvaluator. Only when the caller asks for
 * relevance does it mark relevance per pair and map it back to the caller's parameter layout.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// Represents aggregates (total) of values for a relationship and expression over
	/// all relevant instances
	/// </summary>
	[System.Serializable]
	public sealed class ExpressionInstanceSum:RelationshipExpression
	{
		public ExpressionInstanceSum(RelationshipRef relationship, Expression expression, Expression qualifier):base(relationship, expression, qualifier)
		{
			if ((expression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Sequence for instance summation must be number of currency");
			if ((qualifier.GetValueType() & (HaleyType.BOOLEAN)) == 0)
				throw new IllegalArgumentException("Qualifier for instance summation must be boolean");
		}
		
		public ExpressionInstanceSum(RelationshipRef relationship, Expression expression, Expression qualifier, string scopeId):base(relationship, expression, qualifier, scopeId)
		{
			if ((expression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Sequence for instance summation must be number of currency");
			if ((qualifier.GetValueType() & (HaleyType.BOOLEAN)) == 0)
				throw new IllegalArgumentException("Qualifier for instance summation must be boolean");
		}
		
		public override System.Object EvaluateSlice(LocalEntityInstance instance,
		                                            ChangePointDate startDate, ChangePointDate endDate, System.Object[] Params,
		                                            Relevance[] relevance)
		{
			System.Object[] selectorValues = CombineSelectors(Params, 1, false);
			Relevance[] selectorValuesRelevance = CombineRelevance(relevance, 1);
			
			var evaluator = new SumEvaluator();
			
			for (int i = 0; i < selectorValues.Length; i += 2)
			{
				// When FeedValue returns false, feeding stops and the remaining pairs are not
				// added.
				if (!evaluator.FeedValue(selectorValues[i], selectorValues[i + 1], 1))
				{
					break;
				}
			}
			
			// Relevance work is skipped when the caller passes a null relevance array; the sum is
			// worked out the same way either way.
			if (relevance != null)
			{
				for (int i = 0; i < selectorValues.Length; i += 2)
				{
					evaluator.SetRelevance(selectorValues[i], selectorValues[i + 1], startDate, endDate, selectorValuesRelevance[i], selectorValuesRelevance[i + 1]);
				}
				// Copies the per-pair relevance back into the caller's relevance array, in the
				// same layout as Params.
				ExtractSelectorRelevance(Params, 1, false, selectorValuesRelevance, relevance);
				
			}
			
			return evaluator.GetResult();
		}
		
		
		
		public override sbyte GetValueType()
		{
			// The result takes the summed expression's type, so a currency sequence yields a
			// currency total.
			return (m_RelationshipSubExpressions[0].GetValueType());
		}
		
		public override System.String ToString()
		{
			return ("ExpressionInstanceSum { " + "' ; qualifier = " + m_RelationshipSubExpressions[1] + " ; attribute = " + m_RelationshipSubExpressions[0] + " }");
		}
	}
}
