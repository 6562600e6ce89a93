using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Date = Oracle.Determinations.Masquerade.Util.Date;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// The base class for temporal min/max and countdistinct operations.
	/// </summary>
	/// <remarks>
	/// The base class for temporal min/max and countdistinct operations.
	/// The starting and ending dates are passed as the first and second parameters.
	/// </remarks>
    public abstract class IntervalExpression : SimpleExpression
	{
		/// <summary>
		/// Parameter order is fixed: index 0 is the start date, 1 the end date, and the rest are
		/// the subexpressions. EvaluateSlice and the slice mask depend on this order.
		/// </summary>
		public IntervalExpression(Expression startDateExpression, Expression endDateExpression, Expression subExpression1, Expression subExpression2)
			: base(new[] { startDateExpression, endDateExpression, subExpression1, subExpression2 })
		{
		}

		public IntervalExpression(Expression startDateExpression, Expression endDateExpression, Expression subExpression1)
			: base(new[] { startDateExpression, endDateExpression, subExpression1 })
		{
		}

		/// <summary>
		/// The result is uncertain if either date is uncertain. It is null if either date is null.
		/// It is uncertain if the end comes before the start. Otherwise the work is passed to
		/// EvaluateSliceInterval. An unset date bound defaults to EARLIEST or LATEST only so that
		/// relevance can be recorded over the dates that are known.
		/// </summary>
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			bool[] valueMask = GetTemporalSliceMask();
			
			ChangePointDate intervalStart = ChangePointDate.EARLIEST; // default
			ChangePointDate intervalEnd = ChangePointDate.LATEST; // default

			// define the start date if the first parameter is not null nor uncertain:
			if (Params[0] != null && Params[0] != Uncertain.INSTANCE)
			{
				intervalStart = ChangePointDate.FromEngineDate((Date)Params[0]);
			}

			// define the end date if the second parameter is not null nor uncertain:
			if (Params[1] != null && Params[1] != Uncertain.INSTANCE)
			{
				intervalEnd = ChangePointDate.FromEngineDate((Date)Params[1]);
			}

			// is the start or end date uncertain
			if (Params[0] == Uncertain.INSTANCE || Params[1] == Uncertain.INSTANCE)
			{
				// Only the uncertain dates are marked relevant, because the values could not
				// change the uncertain result.
				if (relevance != null)
				{
					if (Params[0] == Uncertain.INSTANCE)
					{
						relevance[0].SetRelevance(startDate, endDate);
					}
					if (Params[1] == Uncertain.INSTANCE)
					{
						relevance[1].SetRelevance(startDate, endDate);
					}
				}
				return Uncertain.INSTANCE;
			}

			// From here on both dates are known or null, so both of them affect the result for the
			// whole slice.
			if (relevance != null)
			{
				relevance[0].SetRelevance(startDate, endDate);
				relevance[1].SetRelevance(startDate, endDate);
			}

			// is the start or end date null 
			if (Params[0] == null || Params[1] == null)
			{
				if (relevance != null)
				{
					// Subexpressions are read over the interval and not over the slice, so their
					// relevance covers the interval that is known. When one bound is null, that
					// bound is EARLIEST or LATEST.
					for (int i = 2; i < m_SubExpressions.Length; i++)
					{
						if (valueMask[i])
						{
							relevance[i].SetRelevance(startDate, endDate);
						}
						else
						{
							relevance[i].SetRelevance(intervalStart, intervalEnd);
						}
					}
				}
				return null;
			}
			
			// has the interval been defined correctly
			if (intervalEnd.Before(intervalStart))
			{
				return Uncertain.INSTANCE;
			}

			return EvaluateSliceInterval(instance, startDate, endDate, intervalStart, intervalEnd, Params, relevance);
		}

        public abstract object EvaluateSliceInterval(LocalEntityInstance instance, ChangePointDate sliceStart, ChangePointDate sliceEnd, ChangePointDate intervalStart, ChangePointDate intervalEnd, object[] Params, Relevance[] relevance);

        /// <summary>
        /// Marking the dates true keeps each one as a single value across the whole slice. Marking
        /// the rest false lets the subclasses slice them again inside the interval.
        /// </summary>
        public override bool[] GetTemporalSliceMask()
		{
			var valueMask = new bool[m_SubExpressions.Length];
			valueMask[0] = true; // start-date: full range
			valueMask[1] = true; // end-date: full range
			for (int i = 2; i < m_SubExpressions.Length; ++i)
			{
				// the rest are truncated to 1-wide intervals
				valueMask[i] = false;
			}
			return valueMask;
		}
	}

	/// <summary>
	/// <c>IntervalMinMax</c> represents a maximum/minimum operation for temporal
	/// slices of an interval through a connection over a relationship using the
	/// maximum or minimum.
	/// </summary>
	public sealed class ExpressionIntervalMinMax : IntervalExpression
	{
		public static readonly sbyte MAXIMUM = 1;
		public static readonly sbyte MINIMUM = 2;

		private readonly sbyte m_Op;

		/// <summary>
		/// op must be MAXIMUM or MINIMUM. The date types are tested with a bitmask, so any type
		/// that shares a bit with 80 is accepted. The qualifier must be exactly BOOLEAN.
		/// </summary>
		public ExpressionIntervalMinMax(sbyte op, Expression startDate, Expression endDate, Expression tv, Expression qualifier)
			: base(startDate, endDate, tv, qualifier)
		{
			m_Op = op;
			if (m_Op != MAXIMUM && m_Op != MINIMUM)
			{
				throw new IllegalArgumentException("IntervalMinMax - operation must be either maximum nor minimum");
			}
			sbyte startType = startDate.GetValueType();
			sbyte endType = endDate.GetValueType();
			// allow unknown type, will be implicitly coerced
			if ((startType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalMinMax for startDate with type " + HaleyType.ToString(startType) + ": " + startDate);
			}
			// allow unknown type, will be implicitly coerced
			if ((endType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalMinMax for endDate with type " + HaleyType.ToString(endType) + ": " + endDate);
			}
			if (qualifier.GetValueType() != HaleyType.BOOLEAN)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalMinMax for qualifier with type " + HaleyType.ToString(qualifier.GetValueType()) + ": " + qualifier);
			}
		}

		/// <summary>
		/// The result has the type of the value expression at index 2.
		/// </summary>
		public override sbyte GetValueType()
		{
			return m_SubExpressions[2].GetValueType();
		}

		public override object EvaluateSliceInterval(LocalEntityInstance instance, ChangePointDate sliceStart, ChangePointDate sliceEnd, ChangePointDate intervalStart, ChangePointDate intervalEnd, object[] Params, Relevance[] relevance)
		{
			var eval = new MinMaxEvaluator(m_Op);
			// Only the value (index 2) and the qualifier (index 3) vary across the inner slices.
			// The dates are already resolved into intervalStart and intervalEnd.
			var slicer = new TemporalSlicer(Params, new[] {false, false, true, true});
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				// FeedValue returning false ends the scan early. This is why relevance is worked
				// out in a second full pass below, instead of inside this loop.
				if (!eval.FeedValue(slicer.GetValue(2), slicer.GetValue(3)))
				{
					break;
				}
			}
			object result = eval.CalculateResult();
			if (relevance != null)
			{
				// The result is computed before this pass, so the evaluator can mark only the
				// slices that could have changed that result.
				slicer.ResetToInterval(intervalStart, intervalEnd);
				while (slicer.Next())
				{
					eval.SetRelevance(slicer.GetValue(2), slicer.GetValue(3), slicer.GetSliceStart(), slicer.GetSliceEnd(), relevance[2], relevance[3]);
				}
			}
			return result;
		}

		public override string ToString()
		{
			return "ExpressionIntervalMinMax { startDate = " + m_SubExpressions[0] + " ; endDate = " + m_SubExpressions[1] + " ; value = " + m_SubExpressions[2] + " ; qualifier = " + m_SubExpressions[3] + " }";
		}
	}
	
	/// <summary>
	/// <c>IntervalCountDistinct</c> represents a count-distinct operation (that is,
	/// the number of distinct values taken by an expression for one or more
	/// instances on the other side of a relationship).
	/// </summary>
	public sealed class ExpressionIntervalCountDistinct : IntervalExpression
	{
		/// <summary>
		/// The date and condition checks are the same as in ExpressionIntervalMinMax. The value
		/// expression at index 2 may have any type.
		/// </summary>
		public ExpressionIntervalCountDistinct(Expression startDate, Expression endDate, Expression countValue, Expression conditionExpr)
			: base(startDate, endDate, countValue, conditionExpr)
		{
			sbyte startType = startDate.GetValueType();
			sbyte endType = endDate.GetValueType();
			// allow unknown type, will be implicitly coerced
			if ((startType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalCountDistinct for startDate with type " + HaleyType.ToString(startType) + ": " + startDate);
			}
			// allow unknown type, will be implicitly coerced
			if ((endType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalCountDistinct for endDate with type " + HaleyType.ToString(endType) + ": " + endDate);
			}
			if (conditionExpr.GetValueType() != HaleyType.BOOLEAN)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionIntervalCountDistinct for conditionExpr with type " + HaleyType.ToString(conditionExpr.GetValueType()) + ": " + conditionExpr);
			}
		}

		public override object EvaluateSliceInterval(LocalEntityInstance instance, ChangePointDate sliceStart, ChangePointDate sliceEnd, ChangePointDate intervalStart, ChangePointDate intervalEnd, object[] Params, Relevance[] relevance)
		{
			// if the interval start = interval end, then return 0 since
			// this should cover all of the interval
            if (intervalStart.Equals(intervalEnd))
            {
                return new Oracle.Determinations.Masquerade.Lang.Double(0);
            }
			
			var slicer = new TemporalSlicer(Params, new[] {false, false, true, true});
			// This is a two-pass slice evaluation:
			// 1) Iterate over slices to check for TRUE condition with known, non-null value.
			//    This will populate a list of values to exclude (when TRUE and non-null)
			//    as well as detect unknowns and nulls that may have no effect.
			//    Returns uncertain (if relevance == null), or sets up slice-mask for recursion.
			bool unknownSlice = false;
			// This holds each distinct known value from a slice whose condition is TRUE. Its size
			// is the count that is returned when the result is certain.
			Set excludedValues = new HashSet(); // values to exclude due to TRUE condition
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				var slicedValue = slicer.GetValue(2);
				var slicedCondition = slicer.GetValue(3);
				// An uncertain value whose condition may be TRUE leaves the count unknown. Such a
				// slice is skipped so that an uncertain value is never added to the set.
				if (slicedCondition == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE || slicedCondition == Uncertain.INSTANCE)
				{
					if (slicedValue == Uncertain.INSTANCE)
					{
						if (relevance == null)
						{
							return Uncertain.INSTANCE;
						}
						unknownSlice = true;
						relevance[2].SetRelevance(slicer.GetSliceStart(), slicer.GetSliceEnd());
						relevance[3].SetRelevance(slicer.GetSliceStart(), slicer.GetSliceEnd());
						continue;
					}
				}
				if (slicedCondition == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE && slicedValue != null)
				{
					excludedValues.Add(slicedValue);
				}
			}
			// 2) Iterate over slices to detect an unknown condition with a known, non-null value
			//    that is not among the values to exclude.
			//    Returns uncertain (if relevance == null), or sets up slice-mask for recursion.
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				var slicedValue = slicer.GetValue(2);
				var slicedCondition = slicer.GetValue(3);
				// An unknown condition matters only for a value that is not already counted. For
				// example, with excludedValues = {5}, an uncertain condition on a slice holding 5
				// cannot change the count, but one on a slice holding 7 can.
				if (slicedCondition == Uncertain.INSTANCE && slicedValue != null && slicedValue != Uncertain.INSTANCE && !excludedValues.Contains(slicedValue))
				{
					if (relevance == null)
					{
						return Uncertain.INSTANCE;
					}
					unknownSlice = true;
					Relevance.SetRelevance(relevance, 3, slicer.GetSliceStart(), slicer.GetSliceEnd());
					// The value is marked relevant only when the set is not empty, because the
					// value matters only through whether it matches a counted value.
					if (!excludedValues.IsEmpty())
					{
						Relevance.SetRelevance(relevance, 2, slicer.GetSliceStart(), slicer.GetSliceEnd()); // value only relevant with excludedValues
					}
				}
			}
			// 2a) Return uncertain if any unknown slice was found
			if (unknownSlice)
			{
				return Uncertain.INSTANCE;
			}
			// 3) Iterate over slices to handle all knowns, and detect TRUE/null condition where value might
			//    actually match a value in excludedValues (performed in the same iteration)
			//    Sets up slice-mask for recursion.
			//    Returns null if any slice is left unvalued, otherwise the number of excluded values.
			bool unvalued = false;
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				var slicedValue = slicer.GetValue(2);
				var slicedCondition = slicer.GetValue(3);
				// A FALSE condition excludes the slice whatever its value is, so only the
				// condition is relevant.
				if (slicedCondition == Oracle.Determinations.Masquerade.Lang.Boolean.FALSE)
				{
					// always ignored
					Relevance.SetRelevance(relevance, 3, slicer.GetSliceStart(), slicer.GetSliceEnd());
				}
				else if (slicedCondition == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE || slicedCondition == Uncertain.INSTANCE)
				{
					Relevance.SetRelevance(relevance, 2, slicer.GetSliceStart(), slicer.GetSliceEnd());
					Relevance.SetRelevance(relevance, 3, slicer.GetSliceStart(), slicer.GetSliceEnd());
					// A null value under a TRUE or uncertain condition might equal a counted value
					// or might add a new one, so the result is null.
					if (slicedValue == null)
					{
						// might be an excluded value
						unvalued = true;
					}
				}
				else if (slicedCondition == null)
				{
					Relevance.SetRelevance(relevance, 2, slicer.GetSliceStart(), slicer.GetSliceEnd());
					// A null condition on a value that is already counted cannot change the count.
					// Any other value leaves the count unknown.
					if (slicedValue == null || slicedValue == Uncertain.INSTANCE || !excludedValues.Contains(slicedValue))
					{
						// since value to exclude is not null, cannot overlook this case
						unvalued = true;
						Relevance.SetRelevance(relevance, 3, slicer.GetSliceStart(), slicer.GetSliceEnd());
					}
				}
			}
			if (unvalued)
			{
				return null;
			}
			else
			{
				// The count is returned as a Double even though it is always a whole number.
				return new Oracle.Determinations.Masquerade.Lang.Double(excludedValues.Size());
			}
		}

		public override sbyte GetValueType()
		{
			return HaleyType.NUMBER;
		}

		public override string ToString()
		{
			return "ExpressionIntervalCountDistinct { startDate = " + m_SubExpressions[0] + " ; endDate = " + m_SubExpressions[1] + " ; countValue = " + m_SubExpressions[2] + " ; conditionExpr = " + m_SubExpressions[3] + " }";
		}
	}
}
