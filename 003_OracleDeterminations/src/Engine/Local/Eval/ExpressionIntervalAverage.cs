/*
 * Computes a day-weighted average of a numeric value between a start and an end date, counting
 * only days on which a boolean selector is not FALSE. The constructor rejects sub-expressions of
 * the wrong types. EvaluateSliceInterval walks the value and selector together with a
 * TemporalSlicer, feeding each slice to a SumEvaluator and counting qualifying days. When
 * relevance is requested, it walks the slices a second time to record relevance. If a qualifying
 * slice reaches either end of time, the value found there is returned instead of a quotient.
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
using Oracle.Determinations.Util;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// An expression that, given a list of average parameter values over time, 
	/// finds the average value of the parameter over some duration.
	/// </summary>
	public sealed class ExpressionIntervalAverage : IntervalExpression
	{
		public ExpressionIntervalAverage(Expression startDate,
										 Expression endDate,
										 Expression averageParam,
										 Expression selector) : base(startDate, endDate, averageParam, selector)
		{
			/*
			 * Sanity check
			 */
			if (!HaleyType.IsCompatible(averageParam.GetValueType(), HaleyType.NUMBER_OR_CURRENCY))
			{
				// The averaged value must be a number or currency, the selector must be boolean,
				// and both dates must be a date or date-time; anything else throws here.
				throw new IllegalArgumentException("Cannot perform IntervalAverage on value with type " + HaleyType.ToString(averageParam.GetValueType()) + ": " + averageParam);
			}

			if (selector.GetValueType() != HaleyType.BOOLEAN)
			{
				throw new IllegalArgumentException("Cannot perform IntervalAverage for selector with type " + HaleyType.ToString(selector.GetValueType()) + ": " + selector);
			}

			sbyte startType = startDate.GetValueType();
			sbyte endType = endDate.GetValueType();

			if ((startType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform IntervalAverage for start date with type " + HaleyType.ToString(startType) + ": " + startDate);
			}

			if ((endType & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform IntervalAverage for end date with type " + HaleyType.ToString(endType) + ": " + endDate);
			}

		}
		public override sbyte GetValueType()
		{
			// The result is declared NUMBER even when the averaged value is currency.
			return HaleyType.NUMBER;
		}
		public override Object EvaluateSliceInterval(LocalEntityInstance instance,
													 ChangePointDate sliceStart,
													 ChangePointDate sliceEnd,
													 ChangePointDate intervalStart,
													 ChangePointDate intervalEnd,
													 Object[] Params,
													 Relevance[] relevance)
		{
			// An empty or reversed interval has no days to average over, so the result is
			// Uncertain.
			if (!intervalStart.Before(intervalEnd))
			{
				return Uncertain.INSTANCE;
			}

			SumEvaluator sumEval = new SumEvaluator();

			/*
			 * Because of the way intervals work, we want to know if the
			 * start date is -infinity and/or the end-date is infinity,
			 * in order to determine if we want to return something that's
			 * just a qualifier, or something in between. So, we gotta do
			 * the extra work of keeping track of this stuff here.
			 */
			int denominator = 0;
			bool haveStartDate = false;
			Object startingDateValue = null;
			bool haveEndDate = false;
			Object endingDateValue = null;

			// The flags mark parameters 2 and 3, the value and the selector, as the ones the
			// slicer steps through.
			TemporalSlicer slicer = new TemporalSlicer(Params, new bool[] { false, false, true, true });
			slicer.ResetToInterval(intervalStart, intervalEnd);
			while (slicer.Next())
			{
				int days = slicer.GetSliceEnd().DayDelta(slicer.GetSliceStart());
				Object selectorValue = slicer.GetValue(3);
				// TRUE, Uncertain and null selectors all count toward the denominator; only FALSE
				// days are left out.
				if (selectorValue != Oracle.Determinations.Masquerade.Lang.Boolean.FALSE)
				{
					denominator += days;
				}
				if (selectorValue == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE)
				{
					// A TRUE slice starting at EARLIEST means the interval reaches back without
					// limit, so the value in that slice is kept as the answer.
					if (slicer.GetSliceStart() == ChangePointDate.EARLIEST)
					{
						haveStartDate = true;
						startingDateValue = slicer.GetValue(2);
					}
					if (slicer.GetSliceEnd() == ChangePointDate.LATEST)
					{
						haveEndDate = true;
						endingDateValue = slicer.GetValue(2);
					}
				}
				// FeedValue returning false stops the walk early; the days counted so far stay in
				// the denominator.
				if (!sumEval.FeedValue(slicer.GetValue(2), slicer.GetValue(3), days))
				{
					break;
				}
			}
			// The slices are walked again only when the caller asked for relevance.
			if (relevance != null)
			{
				slicer.ResetToInterval(intervalStart, intervalEnd);
				while (slicer.Next())
				{
					sumEval.SetRelevance(slicer.GetValue(2),
										 slicer.GetValue(3),
										 slicer.GetSliceStart(),
										 slicer.GetSliceEnd(),
										 relevance[2],
										 relevance[3]);
				}
			}
			// A value found at an open end takes precedence over the division; if both ends are
			// open, they must hold equal values or the result is Uncertain.
			if (haveStartDate)
			{
				if (haveEndDate)
				{
					// This two-argument Equals is object.Equals, which compares by value and
					// tolerates nulls.
					if (Equals(startingDateValue, endingDateValue))
					{
						return startingDateValue;
					}
					else
					{
						return Uncertain.INSTANCE;
					}
				}
				else
				{
					return startingDateValue;
				}
			}
			else if (haveEndDate)
			{
				return endingDateValue;
			}
			else
			{
				Object result = sumEval.GetResult();
				// A result that is not a Number, such as Uncertain or null, is returned as it is.
				if (result is Number)
				{
					// With no qualifying days, the average is undefined and the result is
					// Uncertain.
					if (denominator == 0)
					{
						return Uncertain.INSTANCE;
					}
					// For example, a sum of 300 over 30 counted days gives 300/30 = 10.0.
					LongDouble resultValue = new LongDouble(((Number)result).DoubleValue());
					LongDouble denominatorValue = new LongDouble(denominator);
					result = new Oracle.Determinations.Masquerade.Lang.Double((resultValue.Divide(denominatorValue)).DoubleValue());
				}
				return result;
			}
		}

		/// <summary>
		/// Only the start and end date positions are set; the value and selector stay false,
		/// because the slicer here handles them.
		/// </summary>
		public override bool[] GetTemporalSliceMask()
		{
			bool[] sliceMask = new bool[4];
			sliceMask[0] = true;
			sliceMask[1] = true;
			return sliceMask;
		}

		public override String ToString()
		{
			return "ExpressionIntervalAverage { startDate = " + m_SubExpressions[0] + " ; endDate = " + m_SubExpressions[1] + " ; averageParam = " + m_SubExpressions[2] + " ; selector = " + m_SubExpressions[3] + " }";
		}
	}
}
