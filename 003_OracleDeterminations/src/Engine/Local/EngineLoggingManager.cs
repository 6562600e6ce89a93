namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Class that controls the logging for the Haley Engine. Currently can turn
    /// logging on/off or determine if logging is on or off.
    /// </summary>
    public static class EngineLoggingManager
    {
        /// <summary>
        /// Volatile so that a switch made by SetLogging is seen by other threads without locking.
        /// </summary>
        internal static volatile EngineLogger INSTANCE = EngineNullLogger.INSTANCE;

        /// <summary>
        /// Returns whether or not logging is on.
        /// 
        /// DOCUMENTED
        /// </summary>
        public static bool IsLogging()
        {
            // Logging is on exactly when the current logger is not the null logger object.
            return INSTANCE != EngineNullLogger.INSTANCE;
        }

        /// <summary>
        /// Sets whether or not logging is on.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="logging">whether or not to turn logging on</param>
        public static void SetLogging(bool logging)
        {
            if (logging)
            {
                INSTANCE = EngineLog4jLogger.INSTANCE;
            }
            else
            {
                INSTANCE = EngineNullLogger.INSTANCE;
            }
        }
    }
}
