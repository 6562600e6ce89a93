/*
 * Provides a Java-style date format object that parses strings into Date values and formats Date
 * values into strings, built on .NET DateTime. Each instance holds a pattern and an optional
 * culture. With a culture, Parse first tries an exact match to the pattern and then a looser
 * parse, and Format uses that culture; without one, the pattern is supplied through a
 * DateTimeFormatInfo and formatting uses the current culture. The Get...Instance methods return
 * shared instances built from the current culture's short date, sortable date-time and long time
 * patterns. .NET errors are rethrown as the Masquerade exception types.
 */
using System;
using System.Globalization;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Calendar = Oracle.Determinations.Masquerade.Util.Calendar;

namespace Oracle.Determinations.Masquerade.Text
{
    public class SimpleDateFormat : ICloneable
    {
        private Calendar calendar = Calendar.GetInstance();
        /// <summary>
        /// These static instances are shared by every caller, so SetCalendar on one of them, or the
        /// calendar update done in Parse, affects all users of that instance.
        /// </summary>
        private static readonly SimpleDateFormat defaultDateFormat = new SimpleDateFormat(null, DateTimeFormatInfo.CurrentInfo.ShortDatePattern, false);
        private static readonly SimpleDateFormat defaultDateTimeFormat = new SimpleDateFormat(null, DateTimeFormatInfo.CurrentInfo.SortableDateTimePattern, false);
        private static readonly SimpleDateFormat defaultTimeOfDayFormat = new SimpleDateFormat(null, DateTimeFormatInfo.CurrentInfo.LongTimePattern, false);

        private readonly System.String format;
        private readonly CultureInfo culture;
        private readonly DateTimeFormatInfo dateTimeFormatInfo;

        private SimpleDateFormat(CultureInfo culture, System.String format, bool isJavaDateFormat)
        {
            this.culture = culture;
            this.format = format;
            // This fresh DateTimeFormatInfo, carrying the pattern as its FullDateTimePattern, is
            // the format provider that the culture-less Parse passes to DateTime.Parse.
            dateTimeFormatInfo = new DateTimeFormatInfo();
            dateTimeFormatInfo.FullDateTimePattern = this.format;
        }

        public SimpleDateFormat(System.String format) : this(null, format, true) { }

        /// <summary>
        /// Only the culture is taken from the symbols object.
        /// </summary>
        public SimpleDateFormat(System.String format, DateFormatSymbols symbols) : this(symbols.Culture, format, true) { }

        public static SimpleDateFormat GetDateInstance()
        {
            return defaultDateFormat;
        }

        public static SimpleDateFormat GetDateTimeInstance()
        {
            return defaultDateTimeFormat;
        }

        public static SimpleDateFormat GetTimeInstance()
        {
            return defaultTimeOfDayFormat;
        }

        /// <summary>
        /// With a culture the input is matched to the pattern first, and only then read by the
        /// culture's conventions. Without one, DateTime.Parse uses the pattern as guidance but does
        /// not require the input to match it exactly.
        /// </summary>
        public Date Parse(System.String dateString)
        {
            try
            {
                System.DateTime date;
                if (culture != null)
                {
                    // If the exact match fails, a lenient parse by the culture is tried next, and
                    // only a failure there reaches the catch blocks.
                    if (!DateTime.TryParseExact(dateString, format, culture, DateTimeStyles.None, out date))
                    {
                        date = DateTime.Parse(dateString, culture);
                    }
                }
                else
                {
                    date = DateTime.Parse(dateString, dateTimeFormatInfo);
                }
                // Records the parsed time in this instance's calendar and returns a separate Date
                // built from the same DateTime.
                calendar.SetTime(new Date(date));
                return new Date(date);
            }
            catch (System.ArgumentNullException ex)
            {
                // A null dateString surfaces as NullPointerException; every other failure becomes
                // ParseException, which carries only the message.
                throw new NullPointerException(ex.Message, ex);
            }
            catch (System.Exception ex)
            {
                throw new ParseException(ex.Message);
            }
        }

        public System.String Format(Date date)
        {
            System.String rc;
            try
            {
                if (culture != null)
                {
                    rc = date.GetDateTime().ToString(format, culture);
                }
                else
                {
                    // With no culture, ToString uses the current thread culture.
                    rc = date.GetDateTime().ToString(format);
                }
            }
            catch (System.FormatException ex)
            {
                // A pattern that DateTime.ToString rejects is reported as
                // IllegalArgumentException.
                throw new IllegalArgumentException(ex.Message, ex);
            }
            return rc;
        }

        public Calendar GetCalendar()
        {
            return calendar;
        }
        
        public void SetCalendar(Calendar calendar)
        {        
            this.calendar = calendar;
        }

        public object Clone()
        {
            // The copy has the same pattern and culture but gets a fresh calendar from
            // Calendar.GetInstance instead of sharing this one.
            return new SimpleDateFormat(this.culture, this.format, false);
        }
    }
}
