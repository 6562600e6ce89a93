/*
 * Sums a temporal value over a start-to-end date interval, qualified by a boolean condition. It
 * uses the same slicing and SumEvaluator pattern as the interval average, without the open-end
 * handling or the division. The constructor checks the type of each sub-expression. The result
 * type follows the summed expression.
 */
using OJI = Oracle.Determinations.Masquerade.IO;
using OJL = Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using System;

using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// An expression that calculates the sum of a time-period, qualified by a 
	/// given condition.
	/// </summary>
	public sealed class ExpressionIntervalSum : IntervalExpression
	{

		public ExpressionIntervalSum(Expression startDate,
									 Expression endDate,
									 Expression tv,
									 Expression qualifier) : base(startDate, endDate, tv, qualifier)
		{
			/*
			 * Sanity check
			 */
			sbyte startType = startDate.GetValueType();
			sbyte endType = endDate.GetValueType();
			// Each date passes if its type shares a bit with DATE_OR_DATETIME; otherwise
			// construction throws.
			if ((startType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalSum for startDate with type " + HaleyType.ToString(startType) + ": " + startDate);
			}

			if ((endType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalSum for endDate with type " + HaleyType.ToString(endType) + ": " + endDate);
			}

			if (tv == null)
			{
				throw new NullPointerException("Temporal value for ExpressionIntervalSum must not be null");
			}

			// The qualifier must be exactly BOOLEAN, not merely compatible with it.
			if (qualifier.GetValueType() != HaleyType.BOOLEAN)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalSum for conditionExpr with type " + HaleyType.ToString(qualifier.GetValueType()) + ": " + qualifier);
			}
		}

		public override sbyte GetValueType()
		{
			// The result takes the summed expression's type, so a sum of currency stays currency.
			return m_SubExpressions[2].GetValueType();
		}
		public override Object EvaluateSliceInterval(LocalEntityInstance instance,
													 ChangePointDate sliceStart,
													 ChangePointDate sliceEnd,
													 ChangePointDate intervalStart,
													 ChangePointDate intervalEnd,
													 Object[] Params,
													 Relevance[] relevance)
		{
			SumEvaluator summationEvaluator = new SumEvaluator();

			// The flags mark parameters 2 and 3, the value and the qualifier, as the ones the
			// slicer walks over the interval.
			TemporalSlicer slicer = new TemporalSlicer(Params, new bool[] { false, false, true, true });
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				// Each slice is weighted by its length in days before it is fed to the evaluator.
				int days = slicer.GetSliceEnd().DayDelta(slicer.GetSliceStart());
				// When FeedValue returns false, the remaining slices are skipped.
				if (!summationEvaluator.FeedValue(slicer.GetValue(2), slicer.GetValue(3), days))
				{
					break;
				}
			}
			// A second pass over the same interval records relevance for the value and the
			// qualifier, but only when the caller supplied a relevance array.
			if (relevance != null)
			{
				slicer.ResetToInterval(intervalStart, intervalEnd);
				while (slicer.Next())
				{
					summationEvaluator.SetRelevance(slicer.GetValue(2),
													slicer.GetValue(3),
													slicer.GetSliceStart(),
													slicer.GetSliceEnd(),
													relevance[2],
													relevance[3]);
				}
			}
			// The evaluator decides the final value, including any Uncertain or null outcome.
			return summationEvaluator.GetResult();
		}

		public override String ToString()
		{
			return "ExpressionIntervalSum { startDate = " + m_SubExpressions[0] + " ; endDate = " + m_SubExpressions[1] + " ; averageParam = " + m_SubExpressions[2] + " ; qualifier = " + m_SubExpressions[3] + " }";
		}
	}
}
