using System;

namespace Oracle.Util.Reflection
{
    /// <summary>
    /// A Runtime wrapper for reflection based exceptions
    /// </summary>
    class ReflectionWrapperException : DetailedRuntimeException
    {
        /// <summary>
        /// No args constructor.
        /// </summary>

        internal ReflectionWrapperException()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary> 
        /// <param name="message">
        /// the detail message.
        /// </param>
        internal ReflectionWrapperException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">
        /// the detail message.
        /// </param>
        /// <param name="cause">
        /// exception to wrap
        /// </param>
        internal ReflectionWrapperException(String message, Exception cause)
            : base(message, cause)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cause">
        /// exception to wrap
        /// </param>
        internal ReflectionWrapperException(Exception cause)
            : base(cause.Message, cause)
        {
        }
    }
}
