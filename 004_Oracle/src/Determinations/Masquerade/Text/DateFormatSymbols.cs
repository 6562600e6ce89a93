using System;
using System.Globalization;

namespace Oracle.Determinations.Masquerade.Text
{
	/// <summary>
	/// DateFormatSymbols is only used here to maintain the abstraction between
	/// .NET and Java, thereby making it easier to port the code back to Java.
	/// </summary>
	public class DateFormatSymbols
	{
		private readonly DateTimeFormatInfo dateTimeFormatInfo;
		private readonly CultureInfo m_Culture;
		
		public DateFormatSymbols(Oracle.Determinations.Masquerade.Util.Locale l)
		{
			this.m_Culture = l.Culture;
			this.dateTimeFormatInfo = m_Culture.DateTimeFormat;
		}
		
		public String[] GetWeekdays()
		{
			// Eight slots follow Java's layout. Index 0 stays null and 1 to 7 hold Sunday to
			// Saturday, since DayNames starts with Sunday.
			String[] weekdays = new String[8];
			
			int idx = 1;
			foreach (String day in dateTimeFormatInfo.DayNames)
			{
				weekdays[idx] = day;
				idx++;
			}
			
			return weekdays;
		}

		#region Accessors
		
		internal CultureInfo Culture
		{
			get
			{
				return this.m_Culture;
			}
		}

        #endregion
	}
}
