namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// Utility routines for working with dates
	/// </summary>
	public static class DateUtils
	{
		/// <summary>
		/// Indexed by month 1 to 12; February holds 29 so that leap years pass here, and the leap
		/// check below rejects the 29th otherwise.
		/// </summary>
		private static readonly int[] nMonthDays = {0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
		/// <summary>
		/// Return the number of years from the given year until a leap year occurs, or 0 if the year is a leap year.
		/// </summary>
		public static int YearsToNextLeapYear(int year)
		{
			// A century isn't a leap year except every 4 centuries, so we
			// don't need to worry about checking century years
			int y = 0;
			// Leap years are at most 8 years apart (e.g. 1896 to 1904), so 9 steps are always
			// enough; from 1897 this returns 3, meaning 1900 is skipped and 1904 found after 7
			// steps.
			for (; y < 9; y++)
			{
                if (ValidateGregorian(year + y, 2, 29))
				{
					break;
				}
			}
			return y;
	}

		/// <summary>
		/// Validate a date in Gregorian format.
		/// </summary>
		/// <param name="in_nYear">The year of the date.</param>
		/// <param name="in_nMonth">The month of the date.</param>
		/// <param name="in_nDay">The day of the date.</param>
		/// <returns><code>true</code> if the date is valid.</returns>
		public static bool ValidateGregorian(int in_nYear, int in_nMonth, int in_nDay)
		{
			if ((in_nMonth < 1) || (in_nMonth > 12))
			{
				return false;
			}

			// Month is checked first so this index always stays in range.
			if ((in_nDay < 1) || (in_nDay > nMonthDays[in_nMonth]))
			{
				return false;
			}

			if ((in_nYear < 1) || (in_nYear > 9999))
			{
				return false;
			}

			bool isLeap;
			// Gregorian rule: divisible by 4, except centuries not divisible by 400, e.g. 2000 is
			// leap and 1900 is not.
			if (in_nYear % 4 == 0)
			{
				if (in_nYear % 100 == 0)
				{
					if (in_nYear % 400 == 0)
					{
						isLeap = true;
					}
					else
					{
						isLeap = false;
					}
				}
				else
				{
					isLeap = true;
				}
			}
			else
			{
				isLeap = false;
			}


			if (!isLeap)
			{
				if ((in_nMonth == 2) && (in_nDay > 28))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Array version of <seealso cref="ValidateGregorian(int, int, int)"/>.
		/// </summary>
		public static bool ValidateGregorian(int[] gregorianDate)
		{
			return ValidateGregorian(gregorianDate[0], gregorianDate[1], gregorianDate[2]);
		}
	}
}
