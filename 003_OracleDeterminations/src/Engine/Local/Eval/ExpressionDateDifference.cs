/*
 * Computes the difference between two date, datetime or time-of-day values as a count of whole
 * seconds, minutes, hours, days, weeks, months or years. A single op integer packs the unit into
 * bits 3 to 5 and the difference kind into the low three bits. The constructor checks the operand
 * types against the unit. EvaluateSliceNonConditional splits the op again, calls SecondDifference,
 * DayDifference or MonthDifference, scales the count down, then applies the signed, absolute,
 * exclusive or inclusive rule. Day and month counts use the engine's time zone, and the result is
 * returned as a Double.
 */
using System.Diagnostics.CodeAnalysis;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;

namespace Oracle.Determinations.Engine.Local.Eval
{
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local")]
    public sealed class ExpressionDateDifference : NonConditionalSimpleExpression
    {
        private const long MILLIS_IN_SECOND = 1000L;
        private const long MILLIS_IN_DAY = 24L * 60L * 60L * 1000L;
        private const long MILLIS_IN_HOUR = 60L * 60L * 1000L;
        private const long SECONDS_IN_HOUR = 60L * 60L;
        private const long MILLIS_IN_MINUTE = 60L * 1000L;
        private const long SECONDS_IN_MINUTE = 60L;

        /// <summary>
        /// Difference kinds live in the low three bits of the op (DIFFERENCE_TYPE_MASK). Signed
        /// keeps right minus left. The absolute kinds drop the sign; exclusive then subtracts one
        /// and inclusive adds one.
        /// </summary>
        public const int DIFFERENCE_SIGNED = 0;
        public const int DIFFERENCE_ABSOLUTE = 1;
        public const int DIFFERENCE_ABSOLUTE_EXCLUSIVE = 2;
        public const int DIFFERENCE_ABSOLUTE_INCLUSIVE = 3;
        private const int DIFFERENCE_TYPE_MASK = 0x07;
        
        /// <summary>
        /// Units are multiples of 8, so they occupy bits 3 to 5 (UNIT_MASK 0x38) and can be ORed
        /// with a difference kind. For example, DAYS | DIFFERENCE_ABSOLUTE_INCLUSIVE is 35, and 35
        /// &amp; 0x38 gives back 32.
        /// </summary>
        public const int SECONDS = 8;
        public const int MINUTES = 16;
        public const int HOURS = 24;
        public const int DAYS = 32;
        public const int WEEKS = 40;
        public const int MONTHS = 48;
        public const int YEARS = 56;
        private const int UNIT_MASK = 0x38;

        /// <summary>
        /// Holds the packed unit and kind. The constructor does not reject an unknown unit or kind;
        /// evaluation throws IllegalArgumentException for it and ToString prints INVALID.
        /// </summary>
        private readonly int m_Op;

        public ExpressionDateDifference( int op, Expression left, Expression right )
            : base( left, right )
        {
            m_Op = op;

            // Sub-day units accept datetimes and times of day, and the other units accept
            // datetimes and dates. An operand passes if its type shares any bit with this mask.
            sbyte haleyType = HaleyType.DATETIME;
            if( (op & UNIT_MASK) == SECONDS || (op & UNIT_MASK) == MINUTES || (op & UNIT_MASK) == HOURS )
            {
                haleyType |= HaleyType.TIME_OF_DAY;
            }
            else
            {
                haleyType |= HaleyType.DATE;
            }

            sbyte lvType = left.GetValueType();
            if( (left.GetValueType() & haleyType) == 0 )
            {
                throw new IllegalArgumentException( "Cannot perform difference expression on left expression with type " +
                                                        HaleyType.ToString( lvType ) );
            }

            sbyte rvType = right.GetValueType();
            if( (right.GetValueType() & haleyType) == 0 )
            {
                throw new IllegalArgumentException( "Cannot perform difference expression on right expression with type " +
                                                        HaleyType.ToString( rvType ) );
            }

            // A time-of-day operand must be paired with another time-of-day; dates and datetimes
            // may be mixed.
            if( lvType != rvType && ( ( lvType | rvType ) & HaleyType.TIME_OF_DAY ) != 0 )
            {
                throw new IllegalArgumentException( "Cannot perform time-of-day difference between " +
                        HaleyType.ToString( lvType ) + " and " + HaleyType.ToString( rvType ) );
            }
        }

        public override object EvaluateSliceNonConditional(
            LocalEntityInstance instance, object[] Params)
        {
            // If either side equals either bound constant, the whole result is Uncertain, decided
            // before any cast or arithmetic is tried.
            if( Params[ 0 ].Equals( ExpressionDateConstant.EARLIEST_VALUE ) ||
                    Params[ 0 ].Equals( ExpressionDateConstant.LATEST_VALUE ) ||
                    Params[ 1 ].Equals( ExpressionDateConstant.EARLIEST_VALUE ) ||
                    Params[ 1 ].Equals( ExpressionDateConstant.LATEST_VALUE ) )
            {
                return Uncertain.INSTANCE;
            }

            long diff;
            int timeUnits = m_Op & UNIT_MASK;
            if( timeUnits == SECONDS )
            {
                diff = SecondDifference( Params[ 0 ], Params[ 1 ] );
            }
            else if( timeUnits == MINUTES )
            {
                // Minutes and hours come from whole seconds by integer division, which truncates
                // toward zero: 125 seconds gives 2 minutes and -125 gives -2.
                diff = SecondDifference( Params[ 0 ], Params[ 1 ] ) / SECONDS_IN_MINUTE;
            }
            else if( timeUnits == HOURS )
            {
                diff = SecondDifference( Params[ 0 ], Params[ 1 ] ) / SECONDS_IN_HOUR;
            }
            else if( timeUnits == DAYS )
            {
                diff = DayDifference( (Date) Params[ 0 ], (Date) Params[ 1 ] );
            }
            else if( timeUnits == WEEKS )
            {
                // Weeks are whole days divided by 7, so 13 days gives 1 week.
                diff = DayDifference( (Date) Params[ 0 ], (Date) Params[ 1 ] ) / 7L;
            }
            else if( timeUnits == MONTHS )
            {
                diff = MonthDifference( (Date) Params[ 0 ], (Date) Params[ 1 ] );
            }
            else if( timeUnits == YEARS )
            {
                // Years are whole months divided by 12, so 23 months gives 1 year.
                diff = MonthDifference( (Date) Params[ 0 ], (Date) Params[ 1 ] ) / 12L;
            }
            else
            {
                throw new IllegalArgumentException( "Unknown operator specified for date difference expression: " + m_Op );
            }

            // The kind is applied after unit scaling, so the exclusive and inclusive adjustments
            // move by one whole unit of the chosen size.
            int type = ( m_Op & DIFFERENCE_TYPE_MASK );
            if( type == DIFFERENCE_SIGNED )
            {
                // Do nothing.
            }
            else if( type == DIFFERENCE_ABSOLUTE )
            {
                if( diff < 0 )
                {
                    diff = ( -diff );
                }
            }
            else if( type == DIFFERENCE_ABSOLUTE_EXCLUSIVE )
            {
                // Exclusive turns a 3-day gap into 2, and a zero gap stays 0 instead of becoming
                // -1.
                if( diff < 0 )
                {
                    diff = ( -diff );
                }
                if( diff > 0 )
                {
                    diff--;
                }
            }
            else if( type == DIFFERENCE_ABSOLUTE_INCLUSIVE )
            {
                // Inclusive turns a 3-day gap into 4, and equal dates give 1.
                if( diff < 0 )
                {
                    diff = ( -diff );
                }
                diff++;
            }
            else
            {
                throw new IllegalArgumentException( "Unknown operator specified for date difference expression: " + m_Op );
            }

            // The count is wrapped as a Double to match the NUMBER type reported by GetValueType.
            return new Double( diff );
        }

        private static long SecondDifference( object lv, object rv )
        {
            long value;
            // Only the left value is tested, because the constructor rejects a time of day paired
            // with any other type, so both sides are times of day here. The result is right minus
            // left: 09:00 to 08:30 gives -1800.
            if( lv is DeterminationsEngineTimeOfDay )
            {
                int left = ( (DeterminationsEngineTimeOfDay) lv ).GetSecondsAfterMidnight();
                int right = ( (DeterminationsEngineTimeOfDay) rv ).GetSecondsAfterMidnight();
                value = right - left;
            }
            else
            {
                long lms = ( (Date) lv ).ToUniversalTime();
                long rms = ( (Date) rv ).ToUniversalTime();
                long diff = rms - lms;
                // Milliseconds are truncated toward zero, so 1999 ms gives 1 second and -1999 ms
                // gives -1.
                value = (diff / MILLIS_IN_SECOND);
            }

            return value;
        }

        private static long DayDifference( Date lv, Date rv )
        {
            TimeZone tz = Engine.INSTANCE.GetTimeZone();
            long lt = lv.GetTime();
            long rt = rv.GetTime();
            // Each instant is shifted by its own zone offset so that local wall-clock times are
            // compared. Across a daylight-saving start, local midnight to midnight is 23 real
            // hours, but the offsets differ by an hour, so the adjusted gap is 24 hours, which is
            // 1 day. Partial days truncate toward zero.
            lt += tz.GetOffset( lt );
            rt += tz.GetOffset( rt );
            long diff = ( rt - lt ) / MILLIS_IN_DAY;
            return diff;
        }

        private static long MonthDifference( Date left, Date right )
        {
            TimeZone tz = Engine.INSTANCE.GetTimeZone();
            Calendar c1 = new GregorianCalendar( tz );
            Calendar c2 = new GregorianCalendar( tz );
            c1.SetTime( left );
            c2.SetTime( right );

            // Count the number of whole months.  Count part months as part months.
            int yearDiff = c2.Get( Calendar.YEAR ) - c1.Get( Calendar.YEAR );
            // Counts calendar months between the dates, ignoring the day: Jan 31 to Mar 1 of the
            // same year gives 2 here, before the adjustment below.
            int monthDiff = c2.Get( Calendar.MONTH ) - c1.Get( Calendar.MONTH );
            monthDiff += yearDiff * 12;

            // If the dates are on the same day (not necessarily the same actual second) then we count it as same month.
            // If it's on different days then we increment the month count.  Try it using 01-01-2003 and 12-31-2003.
            // Adjust if necessary.

            int dayDiff = c2.Get( Calendar.DAY_OF_MONTH ) - c1.Get( Calendar.DAY_OF_MONTH );
            if( dayDiff == 0 )
            {
                // When the day of month is the same, the time of day decides whether the final
                // month is complete.
                dayDiff = CompareTimeOfDay( c2, c1 );
            }

            // A partial final month is dropped toward zero. Jan 31 to Mar 1 has dayDiff -30, so 2
            // becomes 1, and reversed, -2 becomes -1. Jan 15 10:00 to Feb 15 09:00 ends at 0.
            if( dayDiff < 0 && monthDiff > 0 )
            {
                monthDiff--;
            }
            else if( dayDiff > 0 && monthDiff < 0 )
            {
                monthDiff++;
            }

            return monthDiff;
        }

        private static int CompareTimeOfDay( Calendar left, Calendar right )
        {
            // Only the sign matters to MonthDifference. The first non-zero field difference from
            // hour down to millisecond is returned, or 0 when the times are equal.
            int hourDiff = left.Get( Calendar.HOUR_OF_DAY ) - right.Get( Calendar.HOUR_OF_DAY );
            if( hourDiff != 0 )
            {
                return (hourDiff);
            }
            int minuteDiff = left.Get( Calendar.MINUTE ) - right.Get( Calendar.MINUTE );
            if( minuteDiff != 0 )
            {
                return (minuteDiff);
            }
            int secondDiff = left.Get( Calendar.SECOND ) - right.Get( Calendar.SECOND );
            if( secondDiff != 0 )
            {
                return (secondDiff);
            }
            int milliDiff = left.Get( Calendar.MILLISECOND ) - right.Get( Calendar.MILLISECOND );
            return (milliDiff);
        }

        public override sbyte GetValueType()
        {
            return (HaleyType.NUMBER);
        }

        public override string ToString()
        {
            // Builds a name from the unit and kind, such as DayDifferenceSigned, followed by both
            // operands. Unknown bits print INVALID rather than throwing.
            string str = "";
            int timeUnits = m_Op & UNIT_MASK;
            switch( timeUnits )
            {
                case SECONDS:
                    str += "Second";
                    break;
                case MINUTES:
                    str += "Minute";
                    break;
                case HOURS:
                    str += "Hour";
                    break;
                case DAYS:
                    str += "Day";
                    break;
                case WEEKS:
                    str += "Week";
                    break;
                case MONTHS:
                    str += "Month";
                    break;
                case YEARS:
                    str += "Year";
                    break;
                default:
                    str += "INVALID";
                    break;
            }
            str += "Difference";
            int type = m_Op & DIFFERENCE_TYPE_MASK;
            switch( type )
            {
                case DIFFERENCE_SIGNED:
                    str += "Signed";
                    break;
                case DIFFERENCE_ABSOLUTE:
                    str += "Absolute";
                    break;
                case DIFFERENCE_ABSOLUTE_EXCLUSIVE:
                    str += "AbsoluteExlusive";
                    break;
                case DIFFERENCE_ABSOLUTE_INCLUSIVE:
                    str += "AbsoluteInclusive";
                    break;
                default:
                    str += "INVALID";
                    break;
            }
            return (str + " { left = " + m_SubExpressions[ 0 ] + " ; right = " + m_SubExpressions[ 1 ] + " }");
        }
    }
}
