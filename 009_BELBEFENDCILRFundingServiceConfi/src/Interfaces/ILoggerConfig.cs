/*
 * Exposes one read-only setting, the logger connection string, to consumers.
 */
namespace BELBEFEN.DC.ILR.FundingService.Config.Interfaces
{
    public interface ILoggerConfig
    {
        string LoggerConnectionstring { get; }
    }
}
