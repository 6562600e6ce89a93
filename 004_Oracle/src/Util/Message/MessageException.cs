using DetailedRuntimeException = Oracle.Util.DetailedRuntimeException;
using System;

namespace Oracle.Util.Message
{
    /// <summary>
    /// MessageException is a generic RuntimeException class that
    /// is used to incorporate MessageCodes as part of the
    /// exception. Contains a message code and an array of
    /// arguments that represent values to be inserted
    /// into a message if it contains a tokenized
    /// format.
    /// </summary>
    public abstract class MessageException : DetailedRuntimeException, Message
    {
        /// <summary>
        /// Null when the exception was built through a constructor that takes no code.
        /// </summary>
        private System.String messageCode;
        /// <summary>
        /// Stored by reference. Changes the caller later makes to the array show through
        /// GetMessageArgs.
        /// </summary>
        private System.Object[] messageArgs;

        /// <summary>
        /// Leaves messageArgs null, so readers of GetMessageArgs must handle null.
        /// </summary>
        public MessageException(System.String message, System.String messageCode)
            : base(message)
        {
            this.messageCode = messageCode;
        }

        public MessageException(System.String message, System.String messageCode, System.Object[] messageArgs)
            : base(message)
        {
            this.messageCode = messageCode;
            this.messageArgs = messageArgs;
        }
        public MessageException(System.String message)
            : base(message)
        {
        }

        /// <summary>
        /// The cause-carrying constructors set neither code nor arguments. Use the setters
        /// afterwards if a code is needed.
        /// </summary>
        public MessageException(System.String message, System.Exception throwable)
            : base(message, throwable)
        {
        }

        public MessageException(System.Exception throwable)
            : base(throwable)
        {
        }

        /// <summary>
        /// Retrieves the message arguments.
        /// </summary>
        /// <returns> Message arguments.
        /// </returns>
        public virtual System.Object[] GetMessageArgs()
        {
            // Returns the stored array itself, not a copy.
            return this.messageArgs;
        }

        /// <summary>
        /// Sets the message arguments.
        /// </summary>
        /// <param name="messageArgs"> new message arguments.
        /// </param>
        public virtual void SetMessageArgs(System.Object[] messageArgs)
        {
            this.messageArgs = messageArgs;
        }

        /// <summary>
        /// Retrieves the message code.
        /// </summary>
        /// <returns> Message code.
        /// </returns>
        public virtual System.String GetMessageCode()
        {
            return this.messageCode;
        }

        /// <summary>
        /// Sets the message code.
        /// </summary>
        /// <param name="messageCode"> new message code.
        /// </param>
        public virtual void SetMessageCode(System.String messageCode)
        {
            this.messageCode = messageCode;
        }
    }
}
