// Stand-in for the organisation's date-time provider package (BELBEFEN.DC.DateTimeProvider.Interface), which is not served here.
// Only the members this solution calls.
using System;

namespace BELBEFEN.DC.DateTimeProvider.Interface
{
    public interface IDateTimeProvider
    {
        DateTime GetNowUtc();

        DateTime ConvertUtcToUk(DateTime utcDateTime);
    }
}
