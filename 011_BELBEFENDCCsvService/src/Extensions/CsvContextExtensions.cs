/*
 * Sets the shared day/month/year pattern on a CsvHelper context's converter options for DateTime
 * and, as a separate cache entry, for nullable DateTime; each method returns its context so calls
 * can chain.
 */
using System;
using CsvHelper;
using BELBEFEN.DC.CsvService.Constants;

namespace BELBEFEN.DC.CsvService.Extensions
{
    public static class CsvContextExtensions
    {
        public static CsvContext ApplyShortDateFormat(this CsvContext source)
        {
            source.TypeConverterOptionsCache.GetOptions<DateTime>().Formats = new[] { CsvFileConfigurationConstants.ShortDateFormat };

            return source;
        }

        public static CsvContext ApplyNullableShortDateFormat(this CsvContext source)
        {
            source.TypeConverterOptionsCache.GetOptions<DateTime?>().Formats = new[] { CsvFileConfigurationConstants.ShortDateFormat };

            return source;
        }
    }
}
