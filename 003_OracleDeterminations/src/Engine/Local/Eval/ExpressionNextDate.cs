/*
 * Finds the first date strictly after a base date that falls on a given day and month, and returns
 * it as a plain date. The constructor rejects operands of the wrong type before any evaluation.
 * Evaluation reads the base date in the engine's time zone, picks the target year, then rebuilds
 * the calendar at midnight on the chosen day and month.
 */
namespace Oracle.Determinations.Engine.Local.Eval
{
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;
	using Date = Oracle.Determinations.Masquerade.Util.Date;
	using Calendar = Oracle.Determinations.Masquerade.Util.Calendar;

	/// <summary>
	/// ExpressionNextDate
	/// This expression takes a base date value and yields the date for the given month and day next after the base date.
	/// </summary>
	public sealed class ExpressionNextDate : NonConditionalSimpleExpression
	{
			/// <summary>
			/// Operands arrive as base date, day, month, and this order fixes the Params indexes
			/// read during evaluation. Each check masks the operand's type bits, so the base may be
			/// a date or a datetime, and day and month may be a number or currency.
			/// </summary>
			public ExpressionNextDate(Expression baseDateExpression, Expression dayExpression, Expression monthExpression) : base(baseDateExpression, dayExpression, monthExpression)
			{
				if ((baseDateExpression.GetValueType() & (HaleyType.DATE | HaleyType.DATETIME)) == 0)
				{
					throw new IllegalArgumentException("Next date expression needs a date as its first parameter, got " + HaleyType.ToString(baseDateExpression.GetValueType()));
				}

				if ((dayExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				{
					throw new IllegalArgumentException("Next date expression needs a number as its day parameter, got " + HaleyType.ToString(dayExpression.GetValueType()));
				}

				if ((monthExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				{
					throw new IllegalArgumentException("Next date expression needs a number as its month parameter, got " + HaleyType.ToString(monthExpression.GetValueType()));
				}
			}

		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
				object baseDate = Params[0];
				object day = Params[1];
				object month = Params[2];
				// The month operand is 1-based (1 = January); it is converted to the calendar's
				// 0-based form only when set.
				int intMonth = ((Number)month).IntValue();
				int intDay = ((Number)day).IntValue();

			Calendar baseCalendar = new Oracle.Determinations.Masquerade.Util.GregorianCalendar(Oracle.Determinations.Engine.Engine.INSTANCE.GetTimeZone());
				baseCalendar.SetTime((Date) baseDate);
				int baseYear = baseCalendar.Get(Calendar.YEAR);
				int baseMonth = baseCalendar.Get(Calendar.MONTH) + 1;
				int baseDay = baseCalendar.Get(Calendar.DATE);

				// A target on or before the base day moves to the next year, so the result is
				// always strictly later. Example: base 10 Mar, day 5, month 3 gives 5 Mar of the
				// next year; base 10 Jan gives 5 Mar of the same year.
				int yearsForward = 0;
				if (baseMonth > intMonth)
				{
					yearsForward = 1;
				}
				else if ((baseMonth == intMonth) && (baseDay >= intDay))
				{
					yearsForward = 1;
				}

				// deal with Feb 29th
				if (intDay == 29 && intMonth == 2)
				{
					// Feb 29 only exists in leap years, so the candidate year moves forward by the
					// count the helper reports for that year.
					yearsForward += DateUtils.YearsToNextLeapYear(baseYear + yearsForward);
				}

                if (yearsForward > 0)
                {
                    baseCalendar.Add(Calendar.YEAR, yearsForward);
                }

				// clear out the non-day-in-year fields
				baseCalendar.Clear(Calendar.MONTH);
				baseCalendar.Clear(Calendar.DATE);
				baseCalendar.Set(Calendar.HOUR_OF_DAY, 0);
				baseCalendar.Clear(Calendar.MINUTE);
				baseCalendar.Clear(Calendar.SECOND);
				baseCalendar.Clear(Calendar.MILLISECOND);

                // set month & date
                // convert 1-indexed month to 0-indexed month
                baseCalendar.Set(Calendar.MONTH, intMonth - 1);
                baseCalendar.Set(Calendar.DATE, intDay);


                return baseCalendar.GetTime();
		}

		public override sbyte GetValueType()
		{
			return HaleyType.DATE;
		}

		public override string ToString()
		{
			return "ExpressionNextDate { BaseDate = " + m_SubExpressions[0] + " ; day = " + m_SubExpressions[1] + " ; month = " + m_SubExpressions[2] + " }";
		}
	}
}
