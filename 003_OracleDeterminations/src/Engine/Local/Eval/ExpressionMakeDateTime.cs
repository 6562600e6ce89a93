/*
 * Combines the calendar day of a date with the hour, minute and second of a time of day into one
 * datetime, built in the engine's time zone. The constructor requires the first operand to carry
 * the date type bit and the second the time-of-day bit.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;

namespace Oracle.Determinations.Engine.Local.Eval
{
    public sealed class ExpressionMakeDateTime : NonConditionalSimpleExpression
    {
        public ExpressionMakeDateTime( Expression dateExpression, Expression timeOfDayExpression )
            : base( dateExpression, timeOfDayExpression )
        {
            if( ( dateExpression.GetValueType() & HaleyType.DATE) == 0 )
            {
                throw new IllegalArgumentException( "MakeDateTime expression needs a date parameter, got " +
                                                        HaleyType.ToString( dateExpression.GetValueType() ) );
            }

            if( ( timeOfDayExpression.GetValueType() & HaleyType.TIME_OF_DAY ) == 0 )
            {
                throw new IllegalArgumentException( "MakeDateTime expression needs a time of day parameter, got " +
                                                        HaleyType.ToString( timeOfDayExpression.GetValueType() ) );
            }
        }

        public override object EvaluateSliceNonConditional(
            LocalEntityInstance instance, object[] Params)
        {
            // Year, month and day are read in the engine's time zone, and the same calendar builds
            // the result, so both steps use one zone.
            GregorianCalendar cal = new GregorianCalendar( Engine.INSTANCE.GetTimeZone() );
            cal.SetTime( (Date) Params[ 0 ] );
            int year = cal.Get( Calendar.YEAR );
            int month = cal.Get( Calendar.MONTH );
            int day = cal.Get( Calendar.DAY_OF_MONTH );

            DeterminationsEngineTimeOfDay tod = (DeterminationsEngineTimeOfDay) Params[ 1 ];
            int hour = tod.GetHour();
            int minute = tod.GetMinute();
            int second = tod.GetSecond();

            cal.Set( year, month, day, hour, minute, second );
            // Set takes no millisecond argument, so milliseconds carried over from the date by
            // SetTime would remain; clearing them leaves the result on a whole second.
            cal.Clear( Calendar.MILLISECOND );

            return cal.GetTime();
        }

        public override sbyte GetValueType()
        {
            return (HaleyType.DATETIME);
        }

        public override string ToString()
        {
            return "ExpressionMakeDateTime { day = " + m_SubExpressions[ 0 ] + " ; time of day = " + m_SubExpressions[ 1 ] +
                   " }";
        }
    }
}
