using System;

namespace Oracle.Determinations.Engine.Exceptions
{
    /// <summary>
    ///  Thrown when an operation in the XDS API experiences an internal
    ///  exception or malfunction.
    /// </summary>
    public class XDSException : DeterminationsEngineException
    {
        /// <summary>
        /// Raised for internal failures in the XDS API; the constructors pass message and cause to
        /// the base exception.
        /// </summary>
        public XDSException()
        {
        }

        public XDSException(string message) : base(message)
        {
        }

        public XDSException(string message, Exception cause) : base(message, cause)
        {
        }

        public XDSException(Exception cause) : base(cause)
        {
        }
    }
}
