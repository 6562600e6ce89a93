// Stand-in for the organisation's date-time provider: the clock in UTC, UK time from the Europe/London time zone.
using System;
using BELBEFEN.DC.DateTimeProvider.Interface;

namespace BELBEFEN.DC.DateTimeProvider
{
    public class DateTimeProvider : IDateTimeProvider
    {
        private static readonly TimeZoneInfo UkTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Europe/London");

        public DateTime GetNowUtc()
        {
            return DateTime.UtcNow;
        }

        public DateTime ConvertUtcToUk(DateTime utcDateTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, UkTimeZone);
        }
    }
}
