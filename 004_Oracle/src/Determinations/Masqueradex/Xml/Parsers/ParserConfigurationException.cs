using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masqueradex.Xml.Parsers
{
    /**
     * A {@link ParserConfigurationException} signals a serious configuration
     * error when a parser factory is unable to produce the parser instance
     * requested.
     *
     */
    public class ParserConfigurationException : Exception
    {
        public ParserConfigurationException()
            : base()
        {
        }

        public ParserConfigurationException(String message)
            : base(message)
        {
        }

        public ParserConfigurationException(String message, Exception cause)
            : base(message, cause)
        {
        }

        /// <summary>
        /// Serialization constructor, so the exception can be rebuilt after crossing a
        /// serialization boundary.
        /// </summary>
        protected ParserConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

}
