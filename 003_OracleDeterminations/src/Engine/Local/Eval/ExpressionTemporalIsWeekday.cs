/*
 * Builds a boolean value over time that says, for each local day from a start date up to an end
 * date, whether it is a weekday. The days are walked from the start, and a change point holding
 * TRUE or FALSE is added only where a weekday or weekend run begins. From the end date onward the
 * value is Uncertain. A start that is not before the end gives a plain Uncertain.
 */
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local.Eval
{
    public sealed class ExpressionTemporalIsWeekday : NonConditionalSimpleExpression
    {
        public ExpressionTemporalIsWeekday( Expression startDateExpr, Expression endDateExpr )
            : base( startDateExpr, endDateExpr )
        {
            if( ( startDateExpr.GetValueType() & (HaleyType.DATE | HaleyType.DATETIME) ) == 0 )
            {
                throw new IllegalArgumentException( "Cannot perform temporal is weekday with a start-date expression with type " +
                                                        HaleyType.ToString( startDateExpr.GetValueType() ) + ": " + startDateExpr );
            }
            if( ( endDateExpr.GetValueType() & ( HaleyType.DATE | HaleyType.DATETIME ) ) == 0 )
            {
                throw new IllegalArgumentException( "Cannot perform temporal is weekday with an end-date expression with type " +
                                                        HaleyType.ToString( endDateExpr.GetValueType() ) + ": " + endDateExpr );
            }
        }

        public override object EvaluateSliceNonConditional(
            LocalEntityInstance instance, object[] Params)
        {
            Date sdate = (Date) Params[ 0 ];
            Date edate = (Date) Params[ 1 ];

            ChangePointDate csd = ChangePointDate.FromEngineDate( sdate );
            ChangePointDate ced = ChangePointDate.FromEngineDate( edate );
            // An empty or reversed range has no days to classify. Returning here also guarantees
            // the do-while below has at least one day to process.
            if( !csd.Before( ced ) )
            {
                return (Uncertain.INSTANCE);
            }

            ArrayList aList = new ArrayList();
            do
            {
                // Avoid DST-related problems by going date-by-date instead of any larger unit.
                int dow = GetDayOfWeek( csd.ToEngineDate() );
                Boolean isWeekday;
                int daysToNextChange;
                // Each step jumps to the next change. A weekday jumps to Saturday (a Wednesday is
                // 3 days before it), Saturday skips Sunday to reach Monday, and Sunday moves 1 day
                // to Monday, so Saturday and Sunday form one FALSE run.
                switch (dow)
                {
                    case Calendar.SUNDAY:
                        isWeekday = Boolean.FALSE;
                        daysToNextChange = 1;
                        break;
                    case Calendar.SATURDAY:
                        isWeekday = Boolean.FALSE;
                        daysToNextChange = 2;
                        break;
                    default:
                        isWeekday = Boolean.TRUE;
                        daysToNextChange = Calendar.SATURDAY - dow;
                        break;
                }

                aList.Add( new ChangePoint( csd, isWeekday ) );
                // The jump can pass the end date; the loop then stops, and the end point added
                // below closes the last run.
                csd = csd.Add( Calendar.DATE, daysToNextChange );
            }while( csd.Before( ced ) );

            // Marks the value Uncertain from the end date on; Uncertain is also passed as the
            // TemporalValue's leading value.
            aList.Add( new ChangePoint( ced, Uncertain.INSTANCE ) );
            return new TemporalValue( Uncertain.INSTANCE, aList );
        }

        public override sbyte GetValueType()
        {
            return (HaleyType.BOOLEAN);
        }

        public override string ToString()
        {
            return "ExpressionTemporalIsWeekday{ startdate = " + m_SubExpressions[ 0 ] + " ; endDate = " + m_SubExpressions[ 1 ] +
                   " }";
        }

        /// <summary>
        /// Returns the specified date's day of week in the current engine's time zone.
        /// </summary>
        private int GetDayOfWeek( Date date )
        {
            Calendar cal = new GregorianCalendar( Engine.INSTANCE.GetTimeZone() );
            cal.SetTime( date );
            return cal.Get( Calendar.DAY_OF_WEEK );
        }
    }
}
