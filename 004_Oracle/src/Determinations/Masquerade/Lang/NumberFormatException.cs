using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Lang
{
    #region NumberFormatException
    /// <summary>
    /// Thrown to indicate that the application has attempted to convert a
    /// string to one of the numeric types, but that the string does
    /// not have the appropriate format.
    /// </summary>
    [Serializable]
    public class NumberFormatException : FormatException
    {
        /// <summary>
        /// Constructs a <code>NumberFormatException</code> with no
        /// detail message.
        /// </summary>
        public NumberFormatException()
            : base()
        {
        }

        /// <summary>
        /// Constructs a <code>NumberFormatException</code> with the
        /// specified detail message.
        /// </summary>
        /// <param name="s">the detail message.</param>
        public NumberFormatException(string s)
            : base(s)
        {
        }

        /// <summary>
        /// Constructs a NumberFormatException from a FormatException
        /// </summary>
        /// <param name="ex"></param>
        public NumberFormatException(FormatException ex)
            : base("Number format exception", ex)
        {
        }

        /// <summary>
        /// The message is read from e, so e must not be null. An argument whose static type is
        /// FormatException binds to the overload above instead, which sets a fixed message.
        /// </summary>
        public NumberFormatException(Exception e)
            : base(e.Message, e)
        {
        }

        /// <summary>
        /// Keeps the given message and makes e the inner exception. Float wraps its parse failures
        /// this way.
        /// </summary>
        public NumberFormatException(string message, Exception e)
            : base(message, e)
        {
        }
        #region NumberFormatException(SerializationInfo info, StreamingContext context)
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberFormatException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">
        /// The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).
        /// </exception>
        protected NumberFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion
    }
    #endregion
}
