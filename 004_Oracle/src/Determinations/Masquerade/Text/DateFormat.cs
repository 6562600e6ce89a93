/*
 * Formats Date values as text using the locale's culture and the .NET standard date and time
 * format strings. The factory methods decide whether the date, the time, or both are printed, and
 * whether the time uses the short form. Only a timeFormat equal to SHORT (3) selects the short
 * form; any other value, such as LONG (1), gives the long form.
 */
using System;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Masquerade.Text
{
	public class DateFormat : ICloneable
	{
		public static readonly int SHORT = 3;
		public static readonly int LONG = 1;
		bool formatTime;
		bool formatDate = true;
		Locale locale;
		bool isShortTime;

		private DateFormat(Locale l, bool formatDate, bool formatTime)
		{
			this.locale = l;
			this.formatTime = formatTime;
			this.formatDate = formatDate;
		}
		
		private DateFormat(Locale l, bool formatDate, bool formatTime, bool isShortTime)
		{
			this.locale = l;
			this.formatTime = formatTime;
			this.formatDate = formatDate;
			this.isShortTime = isShortTime;
		}

		public static DateFormat GetDateInstance(int format, Locale locale)
		{
			return new DateFormat(locale, true, false);
		}
		
		public static DateFormat GetDateTimeInstance(int dateFormat, int timeFormat, Locale locale)
		{
			bool shortTime = (timeFormat == SHORT);
			return new DateFormat(locale, true, true, shortTime);
		}
		
		public static DateFormat GetTimeInstance(int timeFormat, Locale locale)
		{
			bool shortTime = (timeFormat == SHORT);
			return new DateFormat(locale, false, true, shortTime);
		}

		public static DateFormat GetInstance(Locale locale)
		{
			return new DateFormat(locale, true, false);
		}
		
		/// <summary>
		/// The choice is made as follows: date and time give "g" or "G", time only gives "t" or
		/// "T", and anything else gives the date-only "d". The text comes from Date.GetDateTime, so
		/// it shows local time. An argument that is not a Date throws InvalidCastException.
		/// </summary>
		public String Format(Object obj)
		{
			if (formatDate && formatTime) 
			{
				if (isShortTime) 
				{
					return ((Date)obj).GetDateTime().ToString("g", this.locale.Culture.DateTimeFormat);
				}
				
				return ((Date)obj).GetDateTime().ToString("G", this.locale.Culture.DateTimeFormat);
			}
			
			if (formatTime) 
			{
				if (isShortTime) 
				{
					return ((Date)obj).GetDateTime().ToString("t", this.locale.Culture.DateTimeFormat);
				}
				
				return ((Date)obj).GetDateTime().ToString("T", this.locale.Culture.DateTimeFormat);
			}
			
			// Format Date only
			return ((Date)obj).GetDateTime().ToString("d", this.locale.Culture.DateTimeFormat);
		}
		
		public object Clone()
		{
			// The copy shares the same Locale reference as the original.
			return MemberwiseClone();
		}
	}
}
