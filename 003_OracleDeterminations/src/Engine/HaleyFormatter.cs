/*
 * Turns engine values into display strings using pattern strings and words held in fields. The
 * constructor fills in defaults, and Initialize may then overwrite some of them from a property
 * map. GetFormattedValue picks a word or pattern from the type bits and formats with the culture
 * given at construction. Null values and the Uncertain instance get fixed words before any type
 * bit is looked at.
 */
using System;
using System.Globalization;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    public class HaleyFormatter : Formatter, Serializable
    {
        /// <summary>
        /// Words returned for a true or a false boolean; Initialize replaces them only as a pair,
        /// through the statement property.
        /// </summary>
        private String booleanTrue;
        private String booleanFalse;
        /// <summary>
        /// Custom .NET numeric patterns: the currency one always shows at least two decimals, and
        /// the number one shows only the decimals the value has. With an en-US culture, 1234.5
        /// gives "$1,234.50" and "1,234.5". Group and decimal marks come from the culture, while
        /// the dollar sign is copied as literal text.
        /// </summary>
        private String currencyFormatter;
        private String numberFormatter;
        /// <summary>
        /// Custom DateTime patterns; Initialize can replace only the date pattern, so the date-time
        /// and time patterns keep these defaults.
        /// </summary>
        private String dateFormatter;
        private String dateTimeFormatter;
        private String timeFormatter;
        private String unknownValue;
        private String uncertainValue;
        /// <summary>
        /// Used for every date, time and number conversion; it is set once by the constructor.
        /// </summary>
        private readonly CultureInfo culture;

        /// <summary>
        /// Takes the calling thread's culture at the moment of construction; later changes to the
        /// current culture do not reach this instance.
        /// </summary>
        public HaleyFormatter()
            : this(CultureInfo.CurrentCulture)
        {
        }

        public HaleyFormatter(CultureInfo locale)
        {
            this.culture = locale;

            booleanTrue = "true";
            booleanFalse = "false";
            currencyFormatter = "$###,###,###,##0.00#############";
            numberFormatter = "###,###,###,##0.###############";
            dateFormatter = "d MMM yyyy";
            dateTimeFormatter = "d MMM yyyy HH:mm:ss";
            timeFormatter = "HH:mm:ss";
            unknownValue = "unknown";
            uncertainValue = "uncertain";
        }

        /// <summary>
        /// A key that is absent leaves the current value in place. A present value must be a
        /// String, or the cast throws InvalidCastException.
        /// </summary>
        public virtual void Initialize(Map properties)
        {
            String propval = (String)properties.Get("unknown");
            if (propval != null)
            {
                unknownValue = propval;
            }
            propval = (String)properties.Get("uncertain");
            if (propval != null)
            {
                uncertainValue = propval;
            }
            propval = (String)properties.Get("statement");
            if (propval != null)
            {
                // The true and false words are split at the first semicolon, so "yes;no;maybe"
                // gives true "yes" and false "no;maybe". The index must be above zero, so a value
                // with no semicolon, or one starting with it, leaves both words unchanged.
                int index = propval.IndexOf(';');
                if (index > 0)
                {
                    String booleanTrueNew = propval.Substring(0, index);
                    String booleanFalseNew = propval.Substring(index + 1);
                    booleanTrue = booleanTrueNew;
                    booleanFalse = booleanFalseNew;
                }
            }
            propval = (String)properties.Get("money");
            if (propval != null)
            {
                currencyFormatter = propval;
            }
            propval = (String)properties.Get("number");
            if (propval != null)
            {
                numberFormatter = propval;
            }
            propval = (String)properties.Get("date");
            if (propval != null)
            {
                dateFormatter = propval;
            }
        }

        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
        }

        public bool CanFormatType(sbyte type)
        {
            return true;
        }

        public bool CanFormatTemporal()
        {
            return false;
        }

        /// <summary>
        /// Null and Uncertain are checked before the type bits, so they win over any type. Bits are
        /// tested in a fixed order: text, boolean, date, date-time, time; anything else is treated
        /// as a number.
        /// </summary>
        public virtual String GetFormattedValue(sbyte type, object value, RBAttr attr)
        {
            if (value == null)
            {
                return unknownValue;
            }
            // Reference comparison against the shared Uncertain instance, so only that exact
            // object maps to the uncertain word.
            if (value == (object)Uncertain.INSTANCE)
            {
                return uncertainValue;
            }
            if ((type & HaleyType.TEXT) != 0)
            {
                return value.ToString();
            }
            if ((type & HaleyType.BOOLEAN) != 0)
            {
                // The value's class must match the type bit; any other class makes the cast throw
                // InvalidCastException.
                bool b = ((Oracle.Determinations.Masquerade.Lang.Boolean)value).BooleanValue();
                if (!b)
                {
                    return booleanFalse;
                }
                else
                {
                    return booleanTrue;
                }
            }
            if ((type & HaleyType.DATE) != 0)
            {
                DateTime d = ((Oracle.Determinations.Masquerade.Util.Date)value).GetDateTime();
                return d.ToString(dateFormatter, this.culture);
            }
            if ((type & HaleyType.DATETIME) != 0)
            {
                DateTime d = ((Oracle.Determinations.Masquerade.Util.Date)value).GetDateTime();
                return d.ToString(dateTimeFormatter, this.culture);
            }
            if ((type & HaleyType.TIME_OF_DAY) != 0)
            {
                DeterminationsEngineTimeOfDay t = (DeterminationsEngineTimeOfDay)value;

                // The time of day is placed on today's date only so DateTime can apply the time
                // pattern; the HH:mm:ss pattern leaves the date out. An hour, minute or second
                // outside DateTime's ranges makes the constructor throw
                // ArgumentOutOfRangeException.
                DateTime lNow = System.DateTime.Now;
                DateTime lDateTimeOfTime = new DateTime(lNow.Year, lNow.Month, lNow.Day, t.GetHour(), t.GetMinute(), t.GetSecond(), 0);
                return lDateTimeOfTime.ToString(timeFormatter, this.culture);
            }
            // Any type not matched by the bits above ends here and must be a Number, or the cast
            // throws.
            Number n = (Number)value;
            double d2 = n.DoubleValue();
            // The currency bit picks the currency pattern; every other numeric type uses the
            // number pattern.
            if ((type & HaleyType.CURRENCY) != 0)
            {
                return d2.ToString(currencyFormatter, this.culture);
            }
            else
            {
                return d2.ToString(numberFormatter, this.culture);
            }
        }

		/// <summary>
		/// Debug text; the boolean pair is joined by ';', the same form the statement property
		/// takes in Initialize.
		/// </summary>
		public override String ToString()
		{
			StringBuffer buf = new StringBuffer(150);
			buf.Append(typeof(HaleyFormatter).Name);
			buf.Append("{ m_BooleanFormatter = ").Append(booleanTrue).Append(';').Append(booleanFalse);
			buf.Append(", m_CurrencyFormatter = ").Append(currencyFormatter);
			buf.Append(", m_NumberFormatter = ").Append(numberFormatter);
			buf.Append(", m_DateFormatter = ").Append(dateFormatter);
			buf.Append(", m_UnknownValue = ").Append(unknownValue);
			buf.Append(", m_UncertainValue = ").Append(uncertainValue);
			buf.Append(" }");
			return buf.ToString();
		}
	}
}
