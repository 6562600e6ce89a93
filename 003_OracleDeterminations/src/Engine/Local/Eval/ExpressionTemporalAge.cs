using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
    using Oracle.Determinations.Masquerade.IO;
    using Oracle.Determinations.Masquerade.Lang;
    using Oracle.Determinations.Masquerade.Util;
    using Oracle.Determinations.Engine.Local.Temporal;
    /// <summary>
    /// ExpressionTemporalAge is a non-conditional function with an example of two time-periods,
    /// one from 1/1/2001 - 1/1/2006 (age of 5) and another one from 1/1/2010 (age of 9). The result value is TemporalValue that encapsulates the four time-periods:
    /// 		
    ///			year	age
    ///			--------------
    ///			2001	0
    ///			2002	1
    ///			2003	2
    ///			2004	3
    ///			2005	4
    ///			2006	5
    ///			NONE	NONE
    ///			2010	9
    ///			2011	10
    ///			2012	11
    ///		
    /// This class provides a way to calculate the date difference in seconds, minutes,days,weeks,months or years.
    /// </summary>
    public sealed class ExpressionTemporalAge : NonConditionalSimpleExpression
    {
        /// <summary>
        /// Int constant for year
        /// </summary>
        public const int YEARS = 1;

        /// <summary>
        /// Int constant for month
        /// </summary>
        public const int MONTHS = 2;

        /// <summary>
        /// Int constant for week
        /// </summary>
        public const int WEEKS = 3;

        /// <summary>
        /// Int constant for day
        /// </summary>
        public const int DAYS = 5;

        /// <summary>
        /// Int constant for hours
        /// </summary>
        public const int HOURS = 11;

        /// <summary>
        /// Int constant for minutes
        /// </summary>
        public const int MINUTES = 12;

        /// <summary>
        /// Int constant for seconds
        /// </summary>
        public const int SECONDS = 13;

        /// <summary>
        /// Int  mode of calculation
        /// </summary>
        internal readonly int m_Mode;

        /// <summary>
        /// Constructor which takes two arguments for fetching the date difference based on mode (only year, month etc...)
        /// </summary>
        /// <param name="mode">the mode should be in seconds, minutes, hours, days, months or years</param>
        /// <param name="subexp">the subexpression for start date</param>
        /// <param name="endDateExpr">The subexpression for end date</param>
        public ExpressionTemporalAge(int mode, Expression subexp, Expression endDateExpr)
            : base(subexp, endDateExpr)
        {
            // Only the seven listed mode constants are accepted; the values are not contiguous.
            if (mode != YEARS && mode != MONTHS && mode != WEEKS && mode != DAYS && mode != HOURS && mode != MINUTES && mode != SECONDS)
            {
                throw new IllegalArgumentException("Cannot decipher temporal age mode: " + mode);
            }

            // Both date expressions must have a date or datetime value type; this is checked at
            // construction, not at evaluation.
            if ((subexp.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
            {
                throw new IllegalArgumentException("Cannot perform temporal age with a start-date expression with type " + HaleyType.ToString(subexp.GetValueType()) + ": " + subexp.ToString());
            }

            if ((endDateExpr.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
            {
                throw new IllegalArgumentException("Cannot perform temporal age with an end-date expression with type " + HaleyType.ToString(endDateExpr.GetValueType()) + ": " + endDateExpr.ToString());
            }

            this.m_Mode = mode;
        }

        /// <summary>
        /// Method to evaluate single time slice
        /// </summary>
        /// <param name="instance">LocalEntityInstance</param>
        /// <param name="Params">
        /// Object[] Params. NonConditional behavior is handled internally using the
        /// NONCONDITIONAL_FUNCTION mask. All we are expecting here is two dates
        /// which will represent this range of dates this function will span over.
        /// </param>
        /// <returns>an answer for this slice - it's constant for this time slice</returns>
        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
        {
            Date startDate = (Date)Params[0];
            Date endDate = (Date)Params[1];

            // Either date at the earliest or latest bound gives Uncertain instead of a count.
            if (startDate.Equals(ExpressionDateConstant.EARLIEST_VALUE) || startDate.Equals(ExpressionDateConstant.LATEST_VALUE) || endDate.Equals(ExpressionDateConstant.EARLIEST_VALUE) || endDate.Equals(ExpressionDateConstant.LATEST_VALUE))
            {
                return Uncertain.INSTANCE;
            }
            else
            {
                ArrayList newChangePoints = new ArrayList();

                ChangePointDate startChangePointDate = ChangePointDate.FromEngineDate(startDate);
                ChangePointDate endChangePointDate = ChangePointDate.FromEngineDate(endDate);

                // Count is the age in units; change point n falls on start plus n units, each
                // taken from the start date so rounding never builds up.
                int Count = 1;

                // Only change points strictly before the end date are kept; for YEARS from
                // 2001-01-01 to 2004-06-01 the value is 0, then 1, 2 and 3 from 2002, 2003 and
                // 2004.
                for (ChangePointDate currentChangePointDate = startChangePointDate.Add(this.m_Mode, Count); currentChangePointDate.Before(endChangePointDate); Count++, currentChangePointDate = startChangePointDate.Add(this.m_Mode, Count))
                    newChangePoints.Add(new ChangePoint(currentChangePointDate, new Double(Count)));

                // The age is 0 from the start of the slice until the first change point; an end on
                // or before start plus one unit leaves 0 throughout.
                return new TemporalValue(new Double(0), newChangePoints);
            }
        }

        /// <summary>
        /// Method to get type of this expression
        /// </summary>
        /// <returns>type of this expression</returns>
        public override sbyte GetValueType()
        {
            return HaleyType.NUMBER;
        }

        /// <summary>
        /// Method to get the string value of this expression
        /// </summary>
        /// <returns>the string value</returns>
        public override string ToString()
        {
            string mode;
            switch (this.m_Mode)
            {
                case YEARS:
                    mode = "Years";
                    break;
                case MONTHS:
                    mode = "Months";
                    break;
                case WEEKS:
                    mode = "Weeks";
                    break;
                case DAYS:
                    mode = "Days";
                    break;
                case HOURS:
                    mode = "Hours";
                    break;
                case MINUTES:
                    mode = "Minutes";
                    break;
                case SECONDS:
                    mode = "Seconds";
                    break;
                default:
                    mode = "Unknown";
                    break;
            }
            // Assumes exactly two subexpressions, start date then end date, as the constructor
            // supplies.
            return "ExpressionTemporalAge" + mode + " { subexpression = " + this.m_SubExpressions[0] + " ; endDate = " + this.m_SubExpressions[1] + " }";
        }
    }
}
