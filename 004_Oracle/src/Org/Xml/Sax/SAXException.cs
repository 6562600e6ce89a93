/*
 * Exception that can wrap another exception in its own field rather than as InnerException;
 * GetMessage falls back to the wrapped exception's message, and ToString shows the wrapped
 * exception's text whenever one is present.
 */
using System;

namespace Org.Xml.Sax
{
    public class SAXException : Exception
    {
        private Exception exception;

        public SAXException()
        {
            exception = null;
        }

        public SAXException(string message) : base(message)
        {
            exception = null;
        }

        /// <summary>
        /// The cause is not passed to the base, so InnerException stays null and GetException is
        /// the only way to reach e.
        /// </summary>
        public SAXException(Exception e)
        {
            exception = e;
        }

        public SAXException(string message, Exception e) : base(message)
        {
            exception = e;
        }

        public string GetMessage()
        {
            string message = base.Message;
            if (message == null && exception != null)
            {
                return exception.Message;
            }
            return message;
        }

        public virtual Exception GetException()
        {
            return exception;
        }

        public override string ToString()
        {
            if (exception != null)
            {
                return exception.ToString();
            }
            return base.ToString();
        }
    }
}
