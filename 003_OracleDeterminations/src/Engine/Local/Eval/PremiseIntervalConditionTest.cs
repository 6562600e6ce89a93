/*
 * Boolean temporal test of whether a condition holds on at least a required number of days between
 * a start date and an end date, either in one unbroken run or in total. EvaluateSliceInterval
 * settles unknown or uncertain day counts, empty intervals, counts too long for the interval and
 * constant conditions itself. A time-varying condition goes to ExecuteSliceSequential or
 * ExecuteSliceUnordered, which tally segments in a TemporalWindowSliceCounter. Results are TRUE,
 * FALSE, null for unknown, or Uncertain.INSTANCE.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Util;
using System;

namespace Oracle.Determinations.Engine.Local.Eval
{

	using ChangePointDate = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;
	using TemporalValue = Oracle.Determinations.Engine.Local.Temporal.TemporalValue;
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using UnsupportedOperationException = Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException;
	using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
	using Double = Oracle.Determinations.Masquerade.Lang.Double;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;

	public sealed class PremiseIntervalConditionTest : IntervalExpression
	{
	  /// <summary>
	  /// When true, the required days must lie in one run of consecutive change-point segments;
	  /// when false, they may be spread across the interval.
	  /// </summary>
	  private readonly bool m_SequentialDays;

	  /// <param name="sequentialDays"> whether the days must be sequential to get a TRUE back.
	  /// Together with requiredNumberOfDays=1, the NewInterval*() functions below can be used to
	  /// produce the triadic test used in Logic. </param>
	  public PremiseIntervalConditionTest(bool sequentialDays, Expression startDateExpr, Expression endDateExpr, Expression requiredNumberOfDaysExpr, Expression conditionExpr) : base(startDateExpr, endDateExpr, requiredNumberOfDaysExpr, conditionExpr)
	  {
		sbyte startDateType = startDateExpr.GetValueType();
		sbyte endDateType = endDateExpr.GetValueType();
		if ((startDateType & HaleyType.DATE_OR_DATETIME) == 0)
		{
		  throw new IllegalArgumentException("Cannot perform PremiseIntervalConditionTest for startDateExpr with type " + HaleyType.ToString(startDateExpr.GetValueType()) + ": " + startDateExpr);
		}
		if ((endDateType & HaleyType.DATE_OR_DATETIME) == 0)
		{
		  throw new IllegalArgumentException("Cannot perform PremiseIntervalConditionTest for endDateExpr with type " + HaleyType.ToString(endDateExpr.GetValueType()) + ": " + endDateExpr);
		}
		if ((requiredNumberOfDaysExpr.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
		{
		  throw new IllegalArgumentException("Cannot perform PremiseIntervalConditionTest for requiredNumberOfDaysExpr with type " + HaleyType.ToString(requiredNumberOfDaysExpr.GetValueType()) + ": " + requiredNumberOfDaysExpr);
		}
		if (conditionExpr.GetValueType() != HaleyType.BOOLEAN)
		{
		  throw new IllegalArgumentException("Cannot perform PremiseIntervalConditionTest for conditionExpr with type " + HaleyType.ToString(conditionExpr.GetValueType()) + ": " + conditionExpr);
		}
		m_SequentialDays = sequentialDays;
	  }

	  /// <summary>
	  /// Represents the meaning of the Logic phrase: "condition is sometimes true
	  /// between startDate and endDate"
	  /// </summary>
	  public static Expression NewIntervalSometimes(Expression startDateExpr, Expression endDateExpr, Expression conditionExpr)
	  {
		return new PremiseIntervalConditionTest(false, startDateExpr, endDateExpr, ExpressionNumberConstant.ONE, conditionExpr);
	  }

	  /// <summary>
	  /// Represents the meaning of the Logic phrase: "condition is always true
	  /// between startDate and endDate"
	  /// </summary>
	  public static Expression NewIntervalAlways(Expression startDateExpr, Expression endDateExpr, Expression conditionExpr)
	  {
		// "Always" is built as not (sometimes not condition): the condition is always true exactly
		// when its negation is true on no day.
		return new PremiseNot(new PremiseIntervalConditionTest(false, startDateExpr, endDateExpr, ExpressionNumberConstant.ONE, new PremiseNot(conditionExpr)));
	  }

	  public override sbyte GetValueType()
	  {
		return HaleyType.BOOLEAN;
	  }

	  public override bool[] GetTemporalSliceMask()
	  {
		return new bool[] {true, true, true, false};
	  }

	  public override object EvaluateSliceInterval(LocalEntityInstance instance, ChangePointDate sliceStartDate, ChangePointDate sliceEndDate, ChangePointDate intervalStartDate, ChangePointDate intervalEndDate, object[] @params, Relevance[] relevance)
	  {
		Relevance.SetRelevance(relevance, 2, sliceStartDate, sliceEndDate);
		// The day count is checked first: an uncertain count makes the test uncertain, and an
		// unknown count makes it unknown with the condition marked relevant over the interval.
		if (@params[2] == Uncertain.INSTANCE)
		{
		  /* daysOrFalse is uncertain, so we are */
		  return Uncertain.INSTANCE;
		}
		else if (@params[2] == null)
		{
		  Relevance.SetRelevance(relevance, 3, intervalStartDate, intervalEndDate);
		  return null;
		}

	  Number nDays = (Double) @params[2];
	  int days = nDays.IntValue();

	  // An empty interval with a zero count is TRUE; an empty interval with any positive count
	  // fails the length check below and gives FALSE.
	  if (intervalEndDate.Equals(intervalStartDate) && days == 0)
	  {
		return Boolean.TRUE;
	  }
	  else
	  {
		// The conditions that it depends on must be TemporalValue's from 'from' to 'to' (NOT sliceStartDate, sliceEndDate),
		// at which point the result of this function becomes constant (Can't evaluate to Boolean.TRUE or false before that).
		Relevance.SetRelevance(relevance, 3, intervalStartDate, intervalEndDate);

		// The required days cannot fit, e.g. 11 days between ends 10 days apart gives FALSE
		// whatever the condition; passing this check lets both scans below reach the required
		// length before endDate.
		if (days > intervalEndDate.DayDelta(intervalStartDate))
		{
		  return Boolean.FALSE;
		}
	  }

	  // If the condition is null here, we cannot determine the result
	  if (@params[3] == null)
	  {
		return null;
	  }

	  if (@params[3].Equals(Uncertain.INSTANCE))
	  {
		return Uncertain.INSTANCE;
	  }
	  else if (@params[3].Equals(Boolean.TRUE))
	  {
		return Boolean.TRUE;
	  }
	  else if (@params[3].Equals(Boolean.FALSE))
	  {
		return Boolean.FALSE;
	  }

	  TemporalValue tv = (TemporalValue) @params[3];
	  if (m_SequentialDays)
	  {
		return ExecuteSliceSequential(intervalStartDate, intervalEndDate, days, tv);
	  }
	  return ExecuteSliceUnordered(intervalStartDate, intervalEndDate, days, tv);

	  }

	  public override string ToString()
	  {
		return "PremiseIntervalConditionTest { startDate = " + m_SubExpressions[0] + " ; endDate = " + m_SubExpressions[1] + " ; requiredNumberOfDays = " + m_SubExpressions[2] + " ; condition = " + m_SubExpressions[3] + " ; sequentialDays = " + m_SequentialDays + '}';
	  }

	  /// <summary>
	  /// Sliding window over change-point segments, running from start to prefixEnd: it grows until
	  /// it spans the required days, then either drops its first segment or adds the next one. The
	  /// counters hold segments, not days, so the window is all true when it holds true segments
	  /// and nothing else. With true on days 0–2, false on 2–5, true on 5–10 and 3 days required,
	  /// the window drops the first two segments and returns TRUE once it covers only 5–10.
	  /// </summary>
	  private static object ExecuteSliceSequential(ChangePointDate startDate, ChangePointDate endDate, int days, TemporalValue tv)
	  {

		ChangePointDate start = startDate;
		ChangePointDate prefixEnd;
		TemporalWindowSliceCounter state = new TemporalWindowSliceCounter();

		bool uncertain = false;
		bool unknown = false;


		// Load the prefix, i.e. the heading sequential days that are true:
		  ChangePointDate days_test_end;
	  // Builds the first window by counting each segment's value once until the window spans the
	  // required days, with endDate capping each step.
	  for (prefixEnd = start; prefixEnd.DayDelta(start) < days; prefixEnd = days_test_end)
	  {
		days_test_end = tv.NextDate(prefixEnd);
		if (days_test_end == null || days_test_end.After(endDate))
		{
			days_test_end = endDate;
		}
		object value = tv.ValueAtDate(prefixEnd);
		state.CountValue(value, 1);
	  }

	  while (endDate.DayDelta(start) >= days)
	  {

		if (state.trueSlices != 0 && state.falseSlices == 0 && state.uncertainSlices == 0 && state.unknownSlices == 0)
		{
		  return Boolean.TRUE;
		}

		// A window with no false segment could still have been all true had its unknown or
		// uncertain segments resolved, so that possibility is remembered, with unknown taking
		// precedence over uncertain.
		if (state.falseSlices == 0)
		{
		  if (state.unknownSlices != 0)
		  {
			unknown = true;

		  }
		  else if (state.uncertainSlices != 0)
		  {
			uncertain = true;
		  }
		}

		ChangePointDate start_test_next = tv.NextDate(start);
		if (start_test_next == null)
		{
		  break;
		}
		// If the window still spans enough days without its first segment, that segment is
		// dropped; otherwise the next segment is added, and the scan stops once the window already
		// ends at endDate.
		if (prefixEnd.DayDelta(start_test_next) >= days)
		{
		  object value = tv.ValueAtDate(start);
		  state.CountValue(value, -1);
		  start = start_test_next;
		}
		else
		{
		  if (prefixEnd.Equals(endDate))
		  {
			break;
		  }
		  object value = tv.ValueAtDate(prefixEnd);
		  state.CountValue(value, 1);
		  prefixEnd = tv.NextDate(prefixEnd);
		  if (prefixEnd == null || prefixEnd.After(endDate))
		  {
			prefixEnd = endDate;
		  }
		}
	  }

	  // With no all-true window, the result is unknown if a window without false segments held an
	  // unknown one, uncertain if such windows held uncertain ones but no unknown ones, and FALSE
	  // otherwise.
	  if (unknown)
	  {
		return null;
	  }
	  else if (uncertain)
	  {
		return Uncertain.INSTANCE;
	  }

	  return Boolean.FALSE;
	  }

	  /// <summary>
	  /// Adds up days per value over the whole interval, each segment weighted by its length in
	  /// days, and returns TRUE as soon as the true days reach the requirement.
	  /// </summary>
	  private static object ExecuteSliceUnordered(ChangePointDate startDate, ChangePointDate endDate, int days, TemporalValue tv)
	  {


		ChangePointDate start = startDate;
		TemporalWindowSliceCounter state = new TemporalWindowSliceCounter();

		ChangePointDate days_test_end;
		while (!start.Equals(endDate))
		{
			days_test_end = tv.NextDate(start);
			if (days_test_end == null || days_test_end.After(endDate))
			{
				days_test_end = endDate;
			}
			object value = tv.ValueAtDate(start);
			state.CountValue(value, days_test_end.DayDelta(start));

			if (state.trueSlices >= days)
			{
				return Boolean.TRUE;
			}
			start = days_test_end;
		}

		// Unknown days could still make up the missing true days, giving null; if uncertain days
		// are needed too, the result is uncertain. With 4 days required, 2 true and 3 unknown days
		// give null, and 2 true and 2 uncertain days give Uncertain.INSTANCE.
		if (state.unknownSlices + state.trueSlices >= days)
		{
			return null;
		}
		else if ((state.unknownSlices + state.trueSlices + state.uncertainSlices) >= days)
		{
			return Uncertain.INSTANCE;
		}

		return Boolean.FALSE;
	  }

	  /// <summary>
	  /// Counts how many slices of each value are found while running through the interval
	  /// </summary>
	  private sealed class TemporalWindowSliceCounter
	  {
		public int trueSlices;
		public int uncertainSlices;
		public int falseSlices;
		public int unknownSlices;

		/// <summary>
		/// Adds count to the tally for the value's kind; a negative count removes a segment from
		/// the sliding window, and values of any other kind are not counted.
		/// </summary>
		public void CountValue(object val, int count)
		{
		  if (val == null)
		  {
			unknownSlices += count;
		  }
		  else if (val == Uncertain.INSTANCE)
		  {
			uncertainSlices += count;
		  }
		  else if (val.Equals(Boolean.TRUE))
		  {
			trueSlices += count;
		  }
		  else if (val.Equals(Boolean.FALSE))
		  {
			falseSlices += count;
		  }
		}

	  }
	}

}
