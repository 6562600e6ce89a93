using System;


namespace Oracle.Determinations.Engine.Local.Eval
{
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using Double = Oracle.Determinations.Masquerade.Lang.Double;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;
	using Calendar = Oracle.Determinations.Masquerade.Util.Calendar;
	using Date = Oracle.Determinations.Masquerade.Util.Date;

	/// <summary>
	/// Calculates the value of the expression left - right, with each value of being of type Date.
	/// Returns the number of weekdays between the two dates.
	/// 
	/// In cases where right is a weekend, the expression will return the same result that it would
	/// if the day were a Monday -- i.e., the result will be full weeks (each consisting of 5 weekdays), plus 
	/// the remainder of weekdays between the left date and the following/previous Monday.
	/// </summary>
	public sealed class ExpressionWeekdayCount : NonConditionalSimpleExpression
	{

			public ExpressionWeekdayCount(Expression left, Expression right) : base(left, right)
			{
				// Both operands must carry the DATE bit; the check happens at build time so
				// evaluation can cast without testing.
				sbyte typeLeft = left.GetValueType();
				if ((typeLeft & HaleyType.DATE) == 0)
				{
					throw new IllegalArgumentException("Cannot perform date expression on left expression with type " + HaleyType.ToString(typeLeft));
				}

				typeLeft = right.GetValueType();
				if ((typeLeft & HaleyType.DATE) == 0)
				{
					throw new IllegalArgumentException("Cannot perform date expression on right expression with type " + HaleyType.ToString(typeLeft));
				}
			}

		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
				object left = Params[0];
				object right = Params[1];

				Date leftDate = (Date) left;
				Date rightDate = (Date) right;

				// A left date after the right yields 0 rather than a negative count.
				if (leftDate.After(rightDate))
				{
					return new Double(0d);
				}
                long leftTime = leftDate.GetTime(); // number of milliseconds since the epoch
                long rightTime = rightDate.GetTime(); // number of milliseconds since the epoch

				// compute the number of days between left & right date; add half a day to account for DST
				int daysBetween = (int)((rightTime - leftTime + (MILLIS_IN_DAY / 2)) / MILLIS_IN_DAY); 

				int weeksBetween = daysBetween / 7;
				int daysAfterWeekOut = daysBetween % 7;
				// Every full 7-day span holds exactly 5 weekdays; only the remainder depends on
				// where the span starts.
				int weekdaysBetween = weeksBetween * WEEKDAYS_IN_WEEK;

				if (daysAfterWeekOut > 0)
				{
					// add the remainder of days between left date and next week
					Calendar calendar = new Oracle.Determinations.Masquerade.Util.GregorianCalendar(Oracle.Determinations.Engine.Engine.INSTANCE.GetTimeZone());
					// Lenient mode lets Add roll across month and year ends.
					calendar.SetLenient(true);
					calendar.SetTime(leftDate);

					// weekday index is now - today is day X of the week, [S,M,T,W,R,F,S]
					int currentWeekDayIndex = calendar.Get(Calendar.DAY_OF_WEEK);
					calendar.Add(Calendar.DATE, daysAfterWeekOut);
					// weekday index is now - today is day Y0 (result of addition), and yesterday is day X
					int nextWeekDayIndex = calendar.Get(Calendar.DAY_OF_WEEK);
					// DAY_OF_WEEK runs 1 (Sunday) to 7; the table is 7x7 row-major, indexed by
					// start day then end day. E.g. Monday plus 3 days is Thursday: (2-1)*7+5-1 =
					// 11, value 3.
					weekdaysBetween += m_WeekdayDiff[(currentWeekDayIndex - 1) * 7 + nextWeekDayIndex - 1];
				}
				return new Double(weekdaysBetween);
		}

		/*
		 * For m_WeekdaysDiff[a][b], the value at (a,b) is the number of weekdays between a and the next b.
		 * Y axis and X axis are both indexed - Sun. [=1] ... Sat. [=7]
		 */
		private static readonly sbyte[] m_WeekdayDiff =
		{
			/*    S   M   T   W   T   F   S*/
			/*S*/ 0,  0,  1,  2,  3,  4,  5,
			/*M*/ 5,  0,  1,  2,  3,  4,  5,
			/*T*/ 4,  4,  0,  1,  2,  3,  4,
			/*W*/ 3,  3,  4,  0,  1,  2,  3,
			/*T*/ 2,  2,  3,  4,  0,  1,  2,
			/*F*/ 1,  1,  2,  3,  4,  0,  1,
			/*S*/ 0,  0,  1,  2,  3,  4,  0,
		};

		/// <summary>
		/// Days are fixed 24-hour lengths; DST differences are handled by the half-day rounding
		/// above.
		/// </summary>
		private const long MILLIS_IN_DAY = 1000 * 60 * 60 * 24;
		private const int WEEKDAYS_IN_WEEK = 5;

		public override sbyte GetValueType()
		{
			return HaleyType.NUMBER;
		}

		/// <summary>
		/// Returns a String representation for this ExpressionWeekdayCount.
		/// @return the resulting string
		/// </summary>
		public override string ToString()
		{
			return "ExpressionWeekdayCount { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
		}
	}
}
