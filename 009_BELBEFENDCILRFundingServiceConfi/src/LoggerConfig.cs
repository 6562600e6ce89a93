/*
 * Mutable holder for the logger connection string, consumed through its read-only interface.
 */
using BELBEFEN.DC.ILR.FundingService.Config.Interfaces;

namespace BELBEFEN.DC.ILR.FundingService.Config
{
    public class LoggerConfig : ILoggerConfig
    {
        /// <summary>
        /// Null until assigned; the interface exposes only this getter.
        /// </summary>
        public string LoggerConnectionstring { get; set; }
    }
}
