using System;
using System.Diagnostics;
using Locale = Oracle.Determinations.Masquerade.Util.Locale;
using Number = Oracle.Determinations.Masquerade.Lang.Number;

namespace Oracle.Determinations.Masquerade.Text
{

    /// <summary> Helper class - mainly for formatting numeric results. Currently implemented
    ///  to support locales.
    /// 
    /// </summary>
    public class NumberFormat:ICloneable
    {
        /// <summary>
        /// Null means the number's default format is used with the locale's provider.
        /// </summary>
        private String mFormat;
        private IFormatProvider mFormatProvider;
        private Locale mLocale;

        private NumberFormat(Locale locale):this(locale, null)
        {
        }

        private NumberFormat(Locale locale, String format)
        {
            mFormat = format;
            mFormatProvider = null;
            mLocale = locale;
        }

        /// <summary> Creates a currency format for specific locale
        /// </summary>
        public static NumberFormat GetCurrencyInstance(Locale locale)
        {
            // "C" is the standard .NET currency format. The currency symbol, decimals and grouping
            // come from the locale's NumberFormatInfo.
            return new NumberFormat(locale, "C");
        }

        /// <summary> Creates a new format for specific locale
        /// </summary>
        public static NumberFormat GetInstance(Locale locale)
        {
            return new NumberFormat(locale);
        }

        /// <summary> Formats Number value into textual representation of the value based on locale
        /// </summary>
        public String Format(Object obj)
        {
            // This check runs only in debug builds. In release, a null fails in ToString below,
            // and any non-Number argument fails the cast.
            Debug.Assert(obj != null);
            Number num = (Number)obj;
            if (!String.IsNullOrEmpty(mFormat))
            {
                return num.ToString(mFormat, FormatProvider);
            }
            else
            {
                return num.ToString(FormatProvider);
            }
        }

        private IFormatProvider FormatProvider
        {
            get
            {
                // Resolved on first use and then cached, so mLocale must be non-null by the first
                // Format call.
                if (mFormatProvider == null)
                {
                    mFormatProvider = mLocale.Culture.NumberFormat;
                }
                return mFormatProvider;
            }
        }


        public Object Clone()
        {
            // Shallow copy: the clone shares the locale and any already cached provider with the
            // original.
            return this.MemberwiseClone();
        }
    }
}
