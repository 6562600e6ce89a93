/*
 * Represents a calendar day as a single integer day number, so ordering, equality, hashing and day
 * differences are plain integer operations. Factories turn a Date, a yyyy-MM-dd string, a
 * Gregorian triple or a raw day value into that number. ToString, ToDate and ToGregorianDate turn
 * it back through the inverse conversion. The shared EARLIEST and LATEST instances mark the ends
 * of the range: FromDate and FromValue return them for the matching day, and Add returns them
 * unchanged.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using TimeZone = Oracle.Determinations.Masquerade.Util.TimeZone;

namespace Oracle.Determinations.Engine.Local.Temporal {
    public sealed class ChangePointDate : IComparable, Serializable {

        public static ChangePointDate FromGMTDate(Date d)
        {
            return FromDate(d, TimeZone.GetTimeZone("GMT"));
        }

        public static ChangePointDate FromEngineDate(Date d)
        {
            return FromDate(d, Engine.INSTANCE.GetTimeZone());
        }

        public static ChangePointDate FromLocalDate(Date d)
        {
            return FromDate(d, TimeZone.GetDefault());
        }

        /// <summary>
        /// Reads the year, month and day as seen in the given time zone, so one instant can map to
        /// different days in different zones. The time of day is dropped.
        /// </summary>
        public static ChangePointDate FromDate(Date d, TimeZone tz)
        {
            Calendar c = new GregorianCalendar(tz);
            c.SetTime(d);
            int year = c.Get(Calendar.YEAR);
            // The calendar month is zero-based, hence the +1; ToDate subtracts it back.
            int month = c.Get(Calendar.MONTH) + 1;
            int date = c.Get(Calendar.DATE);
            // Sentinel days return the shared instances, so that the reference checks in Add
            // recognise them.
            if (year == 9999 && month == 9 && date == 9)
            {
                return LATEST;
            }
            else if (year == 1 && month == 1 && date == 1)
            {
                return EARLIEST;
            }
            else
            {
                return new ChangePointDate(year, month, date);
            }
        }

        readonly int m_Date;

        private ChangePointDate(int date)
        {
            m_Date = date;
        }

        public ChangePointDate(int [] date)
        {
            m_Date = CalculateJulianDay(date);
        }

        public ChangePointDate(int year, int month, int day)
        {
            m_Date = CalculateJulianDay(year, month, day);
        }

        /// <summary>
        /// Parses through SimpleDateFormat and a calendar in the default time zone, and wraps a
        /// ParseException in a RuntimeException.
        /// </summary>
        public ChangePointDate(String date)
        {
            SimpleDateFormat format = new SimpleDateFormat("yyyy-MM-dd");
            try
            {
                Date d = format.Parse(date);
                GregorianCalendar c = new GregorianCalendar();
                c.SetTime(d);
                m_Date = CalculateJulianDay(c.Get(Calendar.YEAR), c.Get(Calendar.MONTH)+1, c.Get(Calendar.DATE));
            }
            catch (ParseException)
            {
                throw new RuntimeException("Unable to parse date");
            }
        }

        public bool Before(ChangePointDate b)
        {
            return m_Date < b.m_Date;
        }

        public bool After(ChangePointDate b)
        {
            return m_Date > b.m_Date;
        }

        public override bool Equals(Object ob)
        {
            if (ob is ChangePointDate)
            {
                ChangePointDate o = (ChangePointDate)ob;
                return m_Date == o.m_Date;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal days have equal numbers, so the day number itself serves as a consistent hash.
            return m_Date;
        }

        /// <summary>
        /// These are built with the normal constructor, so they hold the day numbers for 0001-01-01
        /// and 9999-09-09. Add compares against these objects by reference.
        /// </summary>
        public static readonly ChangePointDate EARLIEST = new ChangePointDate(1, 1, 1);

        public static readonly ChangePointDate LATEST = new ChangePointDate(9999, 9, 9);

        public int CompareTo(Object o)
        {
            ChangePointDate d = (ChangePointDate)o;
            if (this.m_Date == d.m_Date)
            {
                return 0;
            }
            else if (this.m_Date < d.m_Date)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns the number of days between this ChangePointDate and b
        /// </summary>
        public int DayDelta(ChangePointDate b)
        {
            // The result is positive when this date is later: 2024-03-01 against 2024-02-01 gives
            // 29.
            return this.m_Date - b.m_Date;
        }

        public override String ToString()
        {
            int[] gregorian = new int[3];
            JulianDayToGregorian(m_Date, gregorian);
            StringBuffer buff = new StringBuffer();
            // Pads the year to four digits, so year 5 becomes '0005'. Month and day get two digits
            // each.
            if (gregorian[0] < 10)
            {
                buff.Append("000");
            }
            else if (gregorian[0] < 100)
            {
                buff.Append("00");
            }
            else if (gregorian[0] < 1000)
            {
                buff.Append('0');
            }
            buff.Append(gregorian[0]);
            buff.Append('-');
            if (gregorian[1] < 10)
            {
                buff.Append('0');
            }
            buff.Append(gregorian[1]);
            buff.Append('-');
            if (gregorian[2] < 10)
            {
                buff.Append('0');
            }
            buff.Append(gregorian[2]);
            return buff.ToString();
        }

        /// <summary>
        /// Accepts only four digits, a dash, two digits, a dash and two digits, for example
        /// '2024-02-29'. The digits are converted directly, with no calendar or time zone. Unlike
        /// FromDate and FromValue, this always creates a new instance.
        /// </summary>
        public static ChangePointDate FromString(String str)
        {
            if (str.Length == 10 &&
                Character.IsDigit(str[0]) &&
                Character.IsDigit(str[1]) &&
                Character.IsDigit(str[2]) &&
                Character.IsDigit(str[3]) &&
                str[4] == '-' &&
                Character.IsDigit(str[5]) &&
                Character.IsDigit(str[6]) &&
                str[7] == '-' &&
                Character.IsDigit(str[8]) &&
                Character.IsDigit(str[9]))
            {
                int year = 1000 * (str[0] - '0') + 100 * (str[1] - '0') + 10 * (str[2] - '0') + (str[3] - '0');
                int month = 10 * (str[5] - '0') + (str[6] - '0');
                int day = 10 * (str[8] - '0') + (str[9] - '0');
                return new ChangePointDate(year, month, day);
            }
            else
            {
                throw new RuntimeException("Unable to parse change point date");
            }
        }

        public Date ToGMTDate()
        {
            return ToDate(TimeZone.GetTimeZone("GMT"));
        }

        public Date ToEngineDate()
        {
            return ToDate(Engine.INSTANCE.GetTimeZone());
        }

        public Date ToLocalDate()
        {
            return ToDate(TimeZone.GetDefault());
        }

        public Date ToDate(TimeZone tz)
        {
            int[] gregorian = new int[3];
            JulianDayToGregorian(m_Date, gregorian);
            Calendar c = new GregorianCalendar(tz);
            // Builds midnight of that day in the given zone, turning the month back into the
            // calendar's zero-based form.
            c.Set(gregorian[0], gregorian[1] - 1, gregorian[2], 0, 0, 0);
            // Clearing the milliseconds makes the result exactly midnight, with no leftover
            // fraction of a second.
            c.Clear(Calendar.MILLISECOND);
            return c.GetTime();
        }

        public int[] ToGregorianDate()
        {
            int[] result = new int[3];
            JulianDayToGregorian(m_Date, result);
            return result;
        }

        public ChangePointDate Add(int step, int amount)
        {
            // Sentinels come back unchanged whatever the step or amount. The check is by
            // reference, so only the shared instances qualify.
            if (this == EARLIEST || this == LATEST)
            {
                return this;
            }
            else if (step == Calendar.YEAR)
            {
                int[] gregorian = new int[3];
                JulianDayToGregorian(m_Date, gregorian);
                gregorian[0] += amount;
                // Only 29 February can become invalid when the year changes, so one step back to
                // the 28th is enough: 2024-02-29 plus one year gives 2025-02-28.
                if (!DateUtils.ValidateGregorian(gregorian))
                {
                    gregorian[2]--;
                }
                return new ChangePointDate(gregorian);
            }
            else if (step == Calendar.MONTH)
            {
                int[] gregorian = new int[3];
                JulianDayToGregorian(m_Date, gregorian);
                gregorian[1] += amount;
                // Carries months outside 1 to 12 into the year: March minus 5 months gives month
                // -2, which becomes October of the previous year.
                while (gregorian[1] < 1)
                {
                    gregorian[1] += 12;
                    gregorian[0]--;
                }
                while (gregorian[1] > 12)
                {
                    gregorian[1] -= 12;
                    gregorian[0]++;
                }
                // Then steps the day down until ValidateGregorian accepts it, so 2023-01-31 plus
                // one month gives 2023-02-28.
                while (!DateUtils.ValidateGregorian(gregorian))
                {
                    gregorian[2]--;
                }
                return new ChangePointDate(gregorian);
            }
            else if (step == Calendar.DATE)
            {
                return new ChangePointDate(m_Date + amount);
            }
            else if (step == Calendar.WEEK_OF_YEAR)
            {
                return new ChangePointDate(m_Date + amount * 7);
            }
            throw new RuntimeException("Unknown date step");
        }

        public int GetDateValue()
        {
            return m_Date;
        }

        public static ChangePointDate FromValue(int dateValue)
        {
            if (dateValue == EARLIEST.m_Date)
            {
                return EARLIEST;
            }
            else if (dateValue == LATEST.m_Date)
            {
                return LATEST;
            }
            else
            {
                return new ChangePointDate(dateValue);
            }
        }

        /// <summary>
        /// Counts the days from the first of the month to the first of the next, so 2024 and 2 give
        /// 29. Starting on day 1 means Add never has to adjust the day.
        /// </summary>
        public static int DaysInMonth(int year, int month)
        {
            ChangePointDate a = new ChangePointDate(year, month, 1);
            ChangePointDate b = a.Add(Calendar.MONTH, 1);
            return b.m_Date - a.m_Date;
        }

        private static int CalculateJulianDay(int[] gregorianDate)
        {
            return CalculateJulianDay(gregorianDate[0], gregorianDate[1], gregorianDate[2]);
        }

        /// <summary>
        /// Converts a Gregorian date to a day number using integers only, and relies on C# division
        /// truncating toward zero. For that reason (in_m - 14) / 12 is -1 for January and February
        /// and 0 otherwise, which moves those two months to the end of the previous year. For
        /// example, 2000-01-01 gives 2483334 + 336 - 51 + 1 - 32075 = 2451545.
        /// </summary>
        private static int CalculateJulianDay(int in_y, int in_m, int in_d)
        {
            return ((1461 * (in_y + 4800 + (in_m - 14) / 12)) / 4 +
                    (367 * (in_m - 2 - 12 * ((in_m - 14) / 12))) / 12 -
                    (3 * ((in_y + 4900 + (in_m - 14) / 12) / 100)) / 4 +
                    in_d - 32075);
        }

        /// <summary>
        /// The inverse of CalculateJulianDay, writing the year, month and day into result[0],
        /// result[1] and result[2]; 2451545 gives 2000, 1, 1.
        /// </summary>
        private static void JulianDayToGregorian(int in_jd, int[] result)
        {
            int l, n;
            l = in_jd + 68569;
            n = (4 * l) / 146097;
            l -= (146097 * n + 3) / 4;
            int i = (4000 * (l + 1)) / 1461001;
            l = l - (1461 * i) / 4 + 31;
            int j = (80 * l) / 2447;
            result[2] = l - (2447 * j) / 80;
            l = j / 11;
            result[1] = j + 2 - 12 * l;
            result[0] = 100 * (n - 49) + i + l;
        }
    }
}
