using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Gregorian Calendar Adapter for  <see cref="Calendar"/>
    /// <para>Masquerade Java API used: {Calendar, GregorianCalendar}</para>
    /// </summary>
    public class GregorianCalendar : Calendar, IConvertible, IFormattable
    {
        private readonly TimeZone timeZone;

        private DateTime date;

        /// <summary>
        /// Constructs a default GregorianCalendar using the current time in the
        /// default time zone with the default locale.
        /// </summary>
        public GregorianCalendar() {
            // Rebuilt from its parts with the default DateTimeKind, so the date keeps local
            // wall-clock fields without a Local kind.
            DateTime dt = DateTime.Now;
            date = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            timeZone = TimeZone.GetDefault();
        }

        /// <summary>
        /// Constructs a GregorianCalendar based on the current time in the given
        /// time zone with the default locale.
        /// </summary>
        /// <param name="zone">The given time zone.</param>
        public GregorianCalendar(TimeZone zone) {
            // A null zone fails fast here rather than on a later time conversion.
            if (zone == null) {
                throw new NullPointerException("Time zone must not be null");
            }
            DateTime dt = zone.Zone.ToLocalTime(DateTime.UtcNow);
            date = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            timeZone = zone;
        }

        /// <summary>
        /// Constructs a GregorianCalendar with the given date set in the default
        /// time zone with the default locale.
        /// </summary>
        /// <param name="year">The value used to set the <see cref="Calendar.YEAR"/>;</param>
        /// <param name="month">The value used to set the <see cref="Calendar.MONTH"/>;</param>
        /// <param name="day">The value used to set the <see cref="Calendar.DATE"/>;</param>
        public GregorianCalendar(int year, int month, int day)
            : this(year, month, day, 0, 0, 0) {
        }

        /// <summary>
        /// Constructs a GregorianCalendar with the given date and time set for
        /// the default time zone with the default locale.
        /// </summary>
        /// <param name="year">The value used to set the <see cref="Calendar.YEAR"/>;</param>
        /// <param name="month">The value used to set the <see cref="Calendar.MONTH"/>;</param>
        /// <param name="day">The value used to set the <see cref="Calendar.DATE"/>;</param>
        /// <param name="hour">The value used to set the <see cref="Calendar.HOUR_OF_DAY"/></param>
        /// <param name="minute">The value used to set the <see cref="Calendar.MINUTE"/></param>
        public GregorianCalendar(int year, int month, int day, int hour, int minute)
            : this(year, month, day, hour, minute, 0) {
        }

        /// <summary>
        /// Constructs a GregorianCalendar with the given date and time set for
        /// the default time zone with the default locale.
        /// </summary>
        /// <param name="year">The value used to set the <see cref="Calendar.YEAR"/></param>
        /// <param name="month">The value used to set the <see cref="Calendar.MONTH"/></param>
        /// <param name="day">The value used to set the <see cref="Calendar.DATE"/></param>
        /// <param name="hour">The value used to set the <see cref="Calendar.HOUR_OF_DAY"/></param>
        /// <param name="minute">The value used to set the <see cref="Calendar.MINUTE"/></param>
        /// <param name="second">The value used to set the <see cref="Calendar.SECOND"/></param>
        public GregorianCalendar(int year, int month, int day, int hour, int minute, int second) {
            try {
                // Month is 0-based, hence +1. DateTime range errors are rethrown as
                // IllegalArgumentException; for example, day 31 with month 1 (February) throws.
                date = new DateTime(year, month + 1, day, hour, minute, second);
                timeZone = TimeZone.GetDefault();
            } catch (System.ArgumentException e) {
                throw new IllegalArgumentException(e.Message, e);
            }
        }

        public override void SetTime(Date date) {
            // The stored date is the local time in this calendar's zone, not UTC.
            this.date = this.timeZone.Zone.ToLocalTime(date.GetUtcDateTime());
        }

        public override void SetTimeInMillis(long millis) {
            // Milliseconds times 10000 gives ticks counted from 0001-01-01, not from 1970. For
            // example, millis 1 is 10000 ticks.
            this.date = this.timeZone.Zone.ToLocalTime(new System.DateTime(millis * TimeSpan.TicksPerMillisecond));
        }

        public override int Get(int field) {
            switch (field) {
                case Calendar.YEAR:
                    return date.Year;
                case Calendar.MONTH:
                    // DateTime months run 1-12, so subtracting 1 gives Java's 0-11; for example,
                    // March returns 2.
                    return date.Month - 1;
                case Calendar.WEEK_OF_YEAR:
                    // Weeks are counted from 1 and start on the default locale's first day of the
                    // week; the locale's rule also says which week is the first of the year.
                    System.Globalization.DateTimeFormatInfo weeks = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                    return System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, weeks.CalendarWeekRule, weeks.FirstDayOfWeek);
                case Calendar.DAY_OF_WEEK:
                    System.DayOfWeek weekDay = date.DayOfWeek;
                    switch (weekDay) {
                        case System.DayOfWeek.Sunday:
                            return Calendar.SUNDAY;
                        case System.DayOfWeek.Monday:
                            return Calendar.MONDAY;
                        case System.DayOfWeek.Tuesday:
                            return Calendar.TUESDAY;
                        case System.DayOfWeek.Wednesday:
                            return Calendar.WEDNESDAY;
                        case System.DayOfWeek.Thursday:
                            return Calendar.THURSDAY;
                        case System.DayOfWeek.Friday:
                            return Calendar.FRIDAY;
                        case System.DayOfWeek.Saturday:
                            return Calendar.SATURDAY;
                        default:
                            throw new IllegalArgumentException("Unknown day of week: " + weekDay);
                    }
                case Calendar.DAY_OF_MONTH:
                    return date.Day;
                case Calendar.HOUR_OF_DAY:
                    return date.Hour;
                case Calendar.HOUR:
                    // 12-hour clock: 0 and 12 both give 0, and 15 gives 3.
                    return date.Hour % 12;
                case Calendar.MINUTE:
                    return date.Minute;
                case Calendar.SECOND:
                    return date.Second;
                case Calendar.MILLISECOND:
                    return date.Millisecond;

                default:
                    throw new IllegalArgumentException("Unknown calendar request: " + field);
            }
        }

        public override TimeZone GetTimeZone() {
            return this.timeZone;
        }

        /// <summary>
        /// Each case resets one field to its minimum and keeps the rest. The new DateTime can still
        /// throw ArgumentException, which is not converted here.
        /// </summary>
        public override void Clear(int field) {
            DateTime tempDate;
           
            switch (field) {
                case Calendar.YEAR:
                    tempDate = new DateTime(1, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
                    break;
                case Calendar.MONTH:
                    tempDate = new DateTime(date.Year, 1, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
                    break;
                case Calendar.WEEK_OF_YEAR:
                    throw new System.NotImplementedException("Setting the week of the year is not yet supported in Masquerade");
                case Calendar.DAY_OF_MONTH:
                    tempDate = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second, date.Millisecond);
                    break;
                case Calendar.HOUR_OF_DAY:
                case Calendar.HOUR:
                    // HOUR and HOUR_OF_DAY both clear the hour to midnight.
                    tempDate = new DateTime(date.Year, date.Month, date.Day, 0, date.Minute, date.Second, date.Millisecond);
                    break;
                case Calendar.MINUTE:
                    tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, date.Second, date.Millisecond);
                    break;
                case Calendar.SECOND:
                    tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0, date.Millisecond);
                    break;
                case Calendar.MILLISECOND:
                    tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, 0);
                    break;

                default:
                    throw new IllegalArgumentException("Unknown calendar request: " + field);
            }
            date = tempDate;

        }

        public override void Set(int year, int month, int day, int hours, int minutes, int seconds) {
            try {
                // These Set overloads replace the whole date, and any milliseconds become 0.
                date = new DateTime(year, month + 1, day, hours, minutes, seconds);
            } catch (System.ArgumentException e) {
                throw new IllegalArgumentException(e.Message, e);
            }
        }

        public override void Set(int year, int month, int day) {
            try {
                date = new DateTime(year, month + 1, day);
            } catch (System.ArgumentException e) {
                throw new IllegalArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// All other fields are kept. A value that makes the date invalid throws
        /// IllegalArgumentException, and the date is left unchanged. For example, setting
        /// DAY_OF_MONTH to 31 in April throws.
        /// </summary>
        public override void Set(int type, int value) {
            DateTime tempDate;
            try {

                switch (type) {
                    case Calendar.YEAR:
                        tempDate = new DateTime(value, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
                    break;
                    case Calendar.MONTH:
                        // Java uses jan = 0 but C# has jan = 1
                        tempDate = new DateTime(date.Year, value+1, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
                        break;
                    case Calendar.WEEK_OF_YEAR:
                        throw new System.NotImplementedException("Setting the week of the year is not yet supported in Masquerade");
                    case Calendar.DAY_OF_MONTH:
                        tempDate = new DateTime(date.Year, date.Month, value, date.Hour, date.Minute, date.Second, date.Millisecond);
                        break;
                    case Calendar.HOUR_OF_DAY:
                    case Calendar.HOUR:
                        // Both hour fields take a 0-23 value here, so HOUR is set as the hour of
                        // the day.
                        tempDate = new DateTime(date.Year, date.Month, date.Day, value, date.Minute, date.Second, date.Millisecond);
                        break;
                    case Calendar.MINUTE:
                        tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, value, date.Second, date.Millisecond);
                        break;
                    case Calendar.SECOND:
                        tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, value, date.Millisecond);
                        break;
                    case Calendar.MILLISECOND:
                        tempDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, value);
                        break;

                    default:
                        throw new IllegalArgumentException("Unknown calendar request: " + type);
                }
            } catch (System.ArgumentException e) {
                throw new IllegalArgumentException(e.Message, e);
            }
            // Assigned only after success, so a failed Set never leaves a partial change.
            date = tempDate;
        }

        public override Date GetTime() {
            return new Date(date, timeZone);
        }

        public override long GetTimeInMillis() {
            return GetTime().GetTime();
        }

        public override void Add(int type, int value) {
            System.DateTime tempDate;
            // The invariant culture's Gregorian calendar clamps month and year arithmetic to the
            // month's end. For example, Jan 31 plus one month gives Feb 28 or Feb 29.
            System.Globalization.Calendar netCal = System.Globalization.CultureInfo.InvariantCulture.Calendar;
            try {

                switch (type) {
                    case Calendar.YEAR:
                        tempDate = netCal.AddYears(date, value);
                    break;
                    case Calendar.MONTH:

                        tempDate = netCal.AddMonths(date, value); 
                        break;
                    case Calendar.WEEK_OF_YEAR:

                        tempDate = netCal.AddWeeks(date, value);
                        break;
                    // DAY_OF_MONTH adds whole days and rolls into later months; there is no
                    // Java-style single-field roll.
                    case Calendar.DAY_OF_MONTH:
                        tempDate =netCal.AddDays(date, value);
                        break;
                    case Calendar.HOUR_OF_DAY:
                    case Calendar.HOUR:
                        tempDate = netCal.AddHours(date, value);
                        break;
                    case Calendar.MINUTE:
                        tempDate = netCal.AddMinutes(date, value);
                        break;
                    case Calendar.SECOND:
                        tempDate = netCal.AddSeconds(date, value);
                        break;
                    case Calendar.MILLISECOND:
                        tempDate = netCal.AddMilliseconds(date, value);
                        break;

                    default:
                        throw new IllegalArgumentException("Unknown calendar request: " + type);
                }
            } catch (System.ArgumentException e) {
                throw new IllegalArgumentException(e.Message, e);
            }
            date = tempDate;
        }

        public override void SetLenient(bool lenient) {
            // There is not concept of lenient mode in .net date handling.
        }

        public override int CompareTo(object obj) {
            var other = obj as GregorianCalendar;
            if (other == null) {
                // A non-calendar argument throws ArgumentException; a null argument throws
                // NullReferenceException at obj.GetType().
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Util.GregorianCalendar with {0}", obj.GetType().FullName));
            }

            // Compared as Date values built with each calendar's own zone, so calendars in
            // different zones compare by instant.
            return GetTime().CompareTo(other.GetTime());
        }

        public override int GetHashCode() {
            unchecked {
                // Uses the same fields as Equals (zone and local date), so equal calendars hash
                // alike. unchecked lets the sum wrap instead of throwing.
                return timeZone.GetHashCode() + 29 * date.GetHashCode();
            }
        }

        public override bool Equals(object obj) {
            if (this == obj) {
                // identity instant
                return true;
            }

            var other = obj as GregorianCalendar;
            if (other == null)
                return false;


            // Check that time zones are equal
            if (!Object.Equals(this.timeZone, other.timeZone)) {
                return false;
            }

            return Object.Equals(date, other.date);
        }

        #region IConvertible Members

        /// <inheritdoc />
        [CLSCompliant(false)]
        public UInt64 ToUInt64(IFormatProvider provider) {
            // Only DateTime and string conversions are supported; every numeric or boolean
            // conversion throws InvalidCastException.
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        [CLSCompliant(false)]
        public sbyte ToSByte(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public double ToDouble(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public DateTime ToDateTime(IFormatProvider provider) {
            return date;
        }

        /// <inheritdoc />
        public Single ToSingle(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public bool ToBoolean(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public Int32 ToInt32(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        [CLSCompliant(false)]
        public UInt16 ToUInt16(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public Int16 ToInt16(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public string ToString(IFormatProvider provider) {
            return date.ToString(provider);
        }

        /// <inheritdoc />
        public Byte ToByte(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public Char ToChar(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public Int64 ToInt64(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public TypeCode GetTypeCode() {
            return TypeCode.DateTime;
        }

        /// <inheritdoc />
        public Decimal ToDecimal(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <inheritdoc />
        public object ToType(Type conversionType, IFormatProvider provider) {
            // Converts the local DateTime value; the time zone is not taken into account.
            return Convert.ChangeType(date, conversionType, provider);
        }

        /// <inheritdoc />
        [CLSCompliant(false)]
        public UInt32 ToUInt32(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        #endregion

        #region IFormattable Members

        /// <inheritdoc />
        public string ToString(string format, IFormatProvider formatProvider) {
            return date.ToString(format, formatProvider);
        }

        #endregion
    }
}
