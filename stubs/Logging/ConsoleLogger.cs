// Stand-in for the organisation's logger: writes to the console's error stream.
using System;
using BELBEFEN.DC.Logging.Interfaces;

namespace BELBEFEN.DC.Logging
{
    public class ConsoleLogger : ILogger
    {
        public void LogError(string message, Exception exception)
        {
            Console.Error.WriteLine($"{DateTime.UtcNow:O} ERROR {message}: {exception}");
        }
    }
}
