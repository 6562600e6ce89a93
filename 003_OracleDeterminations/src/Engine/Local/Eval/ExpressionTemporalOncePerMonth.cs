using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>
    /// Yields a Boolean value with a going-down change point at
    /// those moments on which the specified day of month occurs between
    /// the start and end dates.
    /// 
    /// <para>
    /// The day of month may be greater than the number of days in the month; in
    /// that case the last day of that month will be regarded as matching.  For
    /// example, if the day is the 30th and a given month only has 28 days, the
    /// matching day is the 28th.
    /// </para>
    /// </summary>
    public sealed class ExpressionTemporalOncePerMonth: NonConditionalSimpleExpression
    {
        /// <summary>
        /// Create an ExpressionTemporalOncePerMonth based on start date/ end date/ day of month expressions.
        /// </summary>
        /// <param name="startDateExpr">Start date expression.</param>
        /// <param name="endDateExpr">End date expression.</param>
        /// <param name="dayExpr">Day of month expression</param>
        public ExpressionTemporalOncePerMonth(Expression startDateExpr,
                                              Expression endDateExpr,
                                              Expression dayExpr)
            :
            base(startDateExpr, endDateExpr, dayExpr)
        {
            // Both dates must be a date or datetime, and the day must be a number.
            if((startDateExpr.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
            {
                throw new IllegalArgumentException(
                    "Cannot perform temporal once per month with a start-date expression with type "
                    +HaleyType.ToString(startDateExpr.GetValueType()) +": "+ startDateExpr);
            }
            if((endDateExpr.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
            {
                throw new IllegalArgumentException(
                    "Cannot perform temporal once per month with an end-date expression with type "
                    +HaleyType.ToString(endDateExpr.GetValueType()) + ": "+ endDateExpr);
            }
            if((dayExpr.GetValueType() & HaleyType.NUMBER) == 0)
            {
                throw new IllegalArgumentException(
                    "Cannot perform temporal once per month with a day of month expression with type "
                    +HaleyType.ToString(dayExpr.GetValueType()) + ": "+ dayExpr);
            }
        }

        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
        {
            Date startDate= ((Date)Params[0]), endDate = ((Date)Params[1]);
            int dayOfMonth = ((Number)Params[2]).IntValue();

            ChangePointDate start=ChangePointDate.FromEngineDate(startDate),
                end=ChangePointDate.FromEngineDate(endDate);

            // if start date is after or equal to the end date, all the bets are off
            if(!start.Before(end)) 
            {
                return Uncertain.INSTANCE;
            }

            ArrayList cpList=new ArrayList();

            do
            {
                // Reads the current day in the engine time zone; a different zone could shift the
                // day at midnight.
                Calendar currCal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
                currCal.SetTime(start.ToEngineDate());

                // The calendar month is 0-based, while DaysInMonth and ChangePointDate are given
                // 1-based months.
                int currMonth=currCal.Get(Calendar.MONTH)+1;
                int currYear=currCal.Get(Calendar.YEAR);
                int currDay=currCal.Get(Calendar.DAY_OF_MONTH);
                int numOfDays=ChangePointDate.DaysInMonth(currYear,currMonth);

                // if the day is the same as requested day, or the requested day is greater than the
                // the number of days in the month (i.e. 31st in June)
                if(currDay == dayOfMonth || (currDay == numOfDays && dayOfMonth > numOfDays))
                {
                    // True for the matching day only, so the next loop pass at the following day
                    // adds FALSE, which is the going-down change point.
                    cpList.Add(new ChangePoint(start,Boolean.TRUE));
                    // bump the day by 1, for the next loop, which determines
                    // the next day on which the boolean value may go down
                    start = start.Add(Calendar.DAY_OF_MONTH, 1);
                }
                else
                {
                    cpList.Add(new ChangePoint(start,Boolean.FALSE));

                    // Past this month's target day, move to next month; before it, the target
                    // stays in this month.
                    if(currDay>dayOfMonth)
                    {
                        currMonth++;
                    }

                    // December rolls over to January of the next year.
                    if(currMonth>12)
                    {
                        currMonth=1;
                        currYear++;
                    }

                    // check the number of days in the NEXT month
                    numOfDays=ChangePointDate.DaysInMonth(currYear,currMonth);

                    // Clamps the target to the next month's last day, for example day 31 before
                    // April becomes April 30.
                    if(dayOfMonth>numOfDays)
                    {
                        start=new ChangePointDate(currYear,currMonth,numOfDays);
                    }
                    else
                    {
                        start=new ChangePointDate(currYear,currMonth,dayOfMonth);
                    }
                }
            }
            while(start.Before(end));

            // finally the change point for the slice end
            cpList.Add(new ChangePoint(end,Uncertain.INSTANCE));

            // Uncertain is the value before the first change point, and the final Uncertain point
            // closes the range at the end date.
            return new TemporalValue(Uncertain.INSTANCE, cpList);
        }

        public override sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;
        }

        public override String ToString()
        {
            return "ExpressionTemporalOncePerMonth{ startdate = " + m_SubExpressions[0]
                +" ; endDate = "+m_SubExpressions[1]
                +" ; dayOfMonth = " +m_SubExpressions[2] + " }";
        }
    }
}
