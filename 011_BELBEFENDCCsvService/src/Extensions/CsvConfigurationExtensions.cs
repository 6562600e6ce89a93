/*
 * Extension methods that make CsvHelper read and write DateTime and nullable DateTime values as
 * day/month/year text, returning the same configuration so calls can be chained.
 */
using System;
using CsvHelper.Configuration;

namespace BELBEFEN.DC.CsvService.Extensions
{
    public static class CsvConfigurationExtensions
    {
        public static Configuration ApplyShortDateFormat(this Configuration source)
        {
            source.TypeConverterOptionsCache.GetOptions<DateTime>().Formats = new[] { "dd/MM/yyyy" };
            return source;
        }

        public static Configuration ApplyNullableShortDateFormat(this Configuration source)
        {
            // DateTime? is a separate type key in the options cache, so the non-nullable format
            // above does not apply to it.
            source.TypeConverterOptionsCache.GetOptions<DateTime?>().Formats = new[] { "dd/MM/yyyy" };
            return source;
        }
    }
}
