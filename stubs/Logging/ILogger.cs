// Stand-in for the organisation's logging package (BELBEFEN.DC.Logging.Interfaces), which is not served here.
// Only the members this solution calls.
using System;

namespace BELBEFEN.DC.Logging.Interfaces
{
    public interface ILogger
    {
        void LogError(string message, Exception exception);
    }
}
