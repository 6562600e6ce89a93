/*
 * Turns engine attribute values into plain text with fixed US-style number and date patterns, and
 * ignores any configuration properties. Two shared instances exist and differ only in the
 * date-time pattern: the text one separates date and time with a space, the XML one with a 'T'.
 * Values are dispatched first on null, then uncertain, then temporal, and then on the type bits.
 * Temporal values recurse back through GetFormattedValue for each of their parts.
 */
using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine {

    public sealed class TrivialFormatter : Formatter, Serializable {

        static readonly DecimalFormatSymbols NUMBER_SYMBOLS = new DecimalFormatSymbols(Locale.US);
        static readonly DateFormatSymbols DATE_SYMBOLS = new DateFormatSymbols(Locale.US);

        /// <summary>
        /// This pattern always shows at least one decimal digit, so 5 prints as '5.0' and 2.25 as
        /// '2.25'. UNFORMATTER below drops the forced digit and prints 5 as '5'.
        /// </summary>
        static readonly DecimalFormat DEFAULT_DECIMAL_FORMAT = new DecimalFormat("0.0########################", NUMBER_SYMBOLS);
        static readonly DecimalFormat UNFORMATTER = new DecimalFormat("0.########################", NUMBER_SYMBOLS);
        static readonly SimpleDateFormat DATE_TIME_XML_FORMAT = new SimpleDateFormat("yyyy-MM-dd'T'HH:mm:ss", DATE_SYMBOLS);
        static readonly SimpleDateFormat DATE_TIME_FORMAT = new SimpleDateFormat("yyyy-MM-dd HH:mm:ss", DATE_SYMBOLS);
        static readonly SimpleDateFormat DATE_FORMAT = new SimpleDateFormat("yyyy-MM-dd", DATE_SYMBOLS);
        public static readonly TrivialFormatter TEXT_INSTANCE = new TrivialFormatter(false);
        public static readonly TrivialFormatter XML_INSTANCE = new TrivialFormatter(true);

        readonly SimpleDateFormat dateTimeFormat;

        private TrivialFormatter(bool forXML) {
            dateTimeFormat = forXML ? DATE_TIME_XML_FORMAT : DATE_TIME_FORMAT;
        }

        public void Initialize(Map properties) {
        }

        public bool CanFormatType(sbyte type) {
            return true;
        }

        public bool CanFormatTemporal() {
            return true;
        }

        /// <summary>
        /// Type bits are tested in the order DATE, DATETIME, TIME_OF_DAY, then number or currency,
        /// so a type carrying several bits takes the first match. A date-typed value that is not a
        /// Date, or a type that matches none of these, falls through to the value's own ToString.
        /// </summary>
        public String GetFormattedValue(sbyte type, Object value, RBAttr attr) {
            if (value == null) {
                return "unknown";
            } else if (value == Uncertain.INSTANCE) {
                return "uncertain";
            } else if (value is TemporalValue) {
                return FormatTemporalValue((TemporalValue)value, attr);
            } else if ((type & HaleyType.DATE) != 0) {
                if (value is Date) {
                    // Each call formats with its own clone, so the shared static format objects
                    // are never used directly.
                    SimpleDateFormat df = (SimpleDateFormat)DATE_FORMAT.Clone();
                    return df.Format((Date)value);
                }
            } else if ((type & HaleyType.DATETIME) != 0) {
                if (value is Date) {
                    SimpleDateFormat df = (SimpleDateFormat)dateTimeFormat.Clone();
                    return df.Format((Date)value);
                }
            } else if ((type & HaleyType.TIME_OF_DAY) != 0) {
                if (value is DeterminationsEngineTimeOfDay) {
                    return FormatTimeOfDay((DeterminationsEngineTimeOfDay)value);
                }
            } else if ((type & HaleyType.NUMBER_OR_CURRENCY) != 0) {
                DecimalFormat df = (DecimalFormat)DEFAULT_DECIMAL_FORMAT.Clone();
                return df.Format(value);
            }
            return value.ToString();
        }

        static String ZeroPad(int value, int precision) {
            StringBuffer result = new StringBuffer();
            int pValue = System.Math.Abs(value);
            if (value < 0) result.Append('-');
            String tValue = Integer.ToString(pValue);
            if (precision > 0) {
                for (; tValue.Length < (precision); precision--) {
                    result.Append('0');
                }
            }
            result.Append(tValue);
            return result.ToString();
        }

        static String FormatTimeOfDay(DeterminationsEngineTimeOfDay timeOfDay) {
            int hour = timeOfDay.GetHour();
            int min = timeOfDay.GetMinute();
            int sec = timeOfDay.GetSecond();
            // Each part is printed with at least two digits, so 9, 5 and 0 give '09:05:00'.
            return String.Format("{0,2}:{1,2}:{2,2}", hour.ToString("00"), min.ToString("00"), sec.ToString("00"));
        }

        /// <summary>
        /// Writes the first value, then each later value with its change date, for example '{100.0,
        /// 200.0 from 2021-07-01}'. The loop starts at index 1 because the leading value comes from
        /// ValueAtDate(null).
        /// </summary>
        String FormatTemporalValue(TemporalValue tv, RBAttr attr) {
            StringBuffer result = new StringBuffer();
            result.Append('{');
            result.Append(GetFormattedValue(attr.GetValueType(), tv.ValueAtDate(null), attr));
            if (tv.Size() > 1) {
                SimpleDateFormat fmt = (SimpleDateFormat)DATE_FORMAT.Clone();
                for (int i = 1; i < (tv.Size()); i++) {
                    // Change dates are converted with ToEngineDate before formatting. Each value
                    // is formatted using the attribute's own type rather than the type argument.
                    String dateValue = fmt.Format(tv.GetDate(i).ToEngineDate());
                    String timeValue = GetFormattedValue(attr.GetValueType(), tv.GetValue(i), attr);
                    result.Append(", ");
                    result.Append(timeValue);
                    result.Append(" from ");
                    result.Append(dateValue);
                }
            }
            result.Append('}');
            return result.ToString();
        }

        /// <summary>
        /// Returns null for anything that is not a number or currency type.
        /// </summary>
        public static String GetUnformattedValue(sbyte type, Object value, RBAttr attr) {
            if ((type & HaleyType.NUMBER_OR_CURRENCY) != 0) {
                DecimalFormat df = (DecimalFormat)UNFORMATTER.Clone();
                return df.Format(value);
            }
            return null;
        }
    }
}
