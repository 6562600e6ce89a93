/*
 * Holds the day/month/year date pattern used when reading and writing CSV.
 */
namespace BELBEFEN.DC.CsvService.Constants
{
    public class CsvFileConfigurationConstants
    {
        public const string ShortDateFormat = "dd/MM/yyyy";
    }
}
