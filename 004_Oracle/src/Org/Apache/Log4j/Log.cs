// ****************  SUMMARY  ****************
//
//  Log:    Encapsulates the log4net API, for the purpose of giving the appearence of using the
//          Log4j API.
// ****************  Code  ****************

using System;
using log4net;
using log4net.Core;
using log4net.Layout;

namespace Org.Apache.Log4j {

    /// <summary>
    /// Each instance forwards to one log4net ILog; the private constructor means instances come
    /// only from the GetLogger methods.
    /// </summary>
    public sealed class Logger {

        private readonly log4net.ILog logger;

        private Logger(log4net.ILog logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Builds a new wrapper on each call, while log4net returns the logger registered for that
        /// type or name.
        /// </summary>
        public static Logger GetLogger(Type type) {
            return new Logger(log4net.LogManager.GetLogger(type));
        }

        public static Logger GetLogger(String name) {
            return new Logger(log4net.LogManager.GetLogger(name));
        }

        public void Debug(Object message) {
            logger.Debug(message);
        }

        public void Debug(Object message, Exception exception) {
            logger.Debug(message, exception);
        }

        public void Error(Object message) {
            logger.Error(message);
        }

        public void Error(Object message, Exception exception) {
            logger.Error(message, exception);
        }

        public void Fatal(Object message) {
            logger.Fatal(message);
        }

        public void Fatal(Object message, Exception exception) {
            logger.Fatal(message, exception);
        }

        public void Info(Object message) {
            logger.Info(message);
        }

        public void Info(Object message, Exception exception) {
            logger.Info(message, exception);
        }

        public Boolean IsDebugEnabled() {
            return logger.IsDebugEnabled;
        }

        public Boolean IsInfoEnabled() {
            return logger.IsInfoEnabled;
        }

        /// <summary>
        /// Maps priority values 1 to 5 onto Debug, Info, Warn, Error and Fatal; any other value
        /// reports false. A null priority throws NullReferenceException when its value is read.
        /// </summary>
        public Boolean IsEnabledFor(Priority priority) {
            int pri = priority.GetPriorityValue();

            switch (pri) {
                case 1:
                    return logger.IsDebugEnabled;
                case 2:
                    return logger.IsInfoEnabled;
                case 3:
                    return logger.IsWarnEnabled;
                case 4:
                    return logger.IsErrorEnabled;
                case 5:
                    return logger.IsFatalEnabled;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the same 1 to 5 mapping as IsEnabledFor; a value outside that range logs nothing
        /// and raises nothing.
        /// </summary>
        public void Log(Priority priority, Object message) {
            int pri = priority.GetPriorityValue();

            switch (pri) {
                case 1:
                    logger.Debug(message);
                    break;
                case 2:
                    logger.Info(message);
                    break;
                case 3:
                    logger.Warn(message);
                    break;
                case 4:
                    logger.Error(message);
                    break;
                case 5:
                    logger.Fatal(message);
                    break;
            }
        }

        public void Log(Priority priority, Object message, Exception exception) {
            int pri = priority.GetPriorityValue();

            switch (pri) {
                case 1:
                    logger.Debug(message, exception);
                    break;
                case 2:
                    logger.Info(message, exception);
                    break;
                case 3:
                    logger.Warn(message, exception);
                    break;
                case 4:
                    logger.Error(message, exception);
                    break;
                case 5:
                    logger.Fatal(message, exception);
                    break;
            }
        }

        public void Shutdown() {
            // Static on LogManager, so it shuts down logging for every logger in the process, not
            // just this instance.
            log4net.LogManager.Shutdown();
        }

        public void Warn(Object message) {
            logger.Warn(message);
        }

        public void Warn(Object message, Exception exception) {
            logger.Warn(message, exception);
        }

        /// <summary>
        /// Sets the threshold on the default repository, which affects every logger in it; for
        /// example, WARN (3) sets Warn, so Debug and Info messages are then dropped everywhere.
        /// Values outside 1 to 5 leave the threshold unchanged.
        /// </summary>
        public void SetLevel(Priority priority) {
            int pri = priority.GetPriorityValue();

            switch (pri) {
                case 1:
                    log4net.LogManager.GetRepository().Threshold = log4net.Core.Level.Debug;
                    break;
                case 2:
                    log4net.LogManager.GetRepository().Threshold = log4net.Core.Level.Info;
                    break;
                case 3:
                    log4net.LogManager.GetRepository().Threshold = log4net.Core.Level.Warn;
                    break;
                case 4:
                    log4net.LogManager.GetRepository().Threshold = log4net.Core.Level.Error;
                    break;
                case 5:
                    log4net.LogManager.GetRepository().Threshold = log4net.Core.Level.Fatal;
                    break;
            }
        }
    }

    /// <summary>
    /// Carries an integer from 1 to 5 ordered by severity, which the Logger switches decode. The
    /// protected internal constructor limits new values to this assembly and subclasses.
    /// </summary>
    public class Priority {

        private readonly int priority;

        protected internal Priority(int priority) {
            this.priority = priority;
        }

        internal int GetPriorityValue() {
            return priority;
        }

        public static readonly Priority DEBUG = new Priority(1);
        public static readonly Priority INFO = new Priority(2);
        public static readonly Priority WARN = new Priority(3);
        public static readonly Priority ERROR = new Priority(4);
        public static readonly Priority FATAL = new Priority(5);
    }

    /// <summary>
    /// Deriving from Priority lets these values go wherever a Priority is expected, and they are
    /// decoded purely by their integer.
    /// </summary>
    public sealed class Level : Priority {

        private Level(int level) : base(level)  { }

        /// <summary>
        /// ALL carries the same value 1 as DEBUG, so every Logger method treats the two alike.
        /// </summary>
        public static readonly Level ALL = new Level(1);
        public static readonly Level DEBUG = new Level(1);
        public static readonly Level INFO = new Level(2);
        public static readonly Level WARN = new Level(3);
        public static readonly Level ERROR = new Level(4);
        public static readonly Level FATAL = new Level(5);
        /// <summary>
        /// OFF carries the same value 5 as FATAL, so SetLevel(OFF) sets the Fatal threshold and
        /// IsEnabledFor(OFF) asks about Fatal.
        /// </summary>
        public static readonly Level OFF = new Level(5);
    }
}
