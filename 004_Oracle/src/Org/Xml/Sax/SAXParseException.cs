/*
 * Parse exception carrying a public id, system id, line and column alongside the message and
 * optional wrapped exception. The locator constructors copy those four values from the Locator
 * when the exception is built, so later movement of the locator does not change them; a null
 * locator gives null ids and -1 for line and column. Every constructor stores the values through
 * Init, and the getters return them as stored.
 */
namespace Org.Xml.Sax
{
    using System;

    public class SAXParseException : SAXException
    {
        private string publicId;
        private string systemId;
        private int lineNumber;
        private int columnNumber;

        public SAXParseException(string message, Locator locator) : base(message)
        {
            if (locator != null)
            {
                Init(locator.GetPublicId(), locator.GetSystemId(), locator.GetLineNumber(), locator.GetColumnNumber());
            }
            else
            {
                // With no locator there is nothing to copy, so both ids are null and both
                // positions are -1.
                Init(null, null, -1, -1);
            }
        }

        public SAXParseException(string message, Locator locator, Exception e) : base(message, e)
        {
            if (locator != null)
            {
                Init(locator.GetPublicId(), locator.GetSystemId(), locator.GetLineNumber(), locator.GetColumnNumber());
            }
            else
            {
                Init(null, null, -1, -1);
            }
        }

        /// <summary>
        /// Values are stored as given, with no range check; e.g. a line number of 0 is kept as 0.
        /// </summary>
        public SAXParseException(string message, string publicId, string systemId, int lineNumber, int columnNumber) : base(message)
        {
            Init(publicId, systemId, lineNumber, columnNumber);
        }

        public SAXParseException(string message, string publicId, string systemId, int lineNumber, int columnNumber, Exception e) : base(message, e)
        {
            Init(publicId, systemId, lineNumber, columnNumber);
        }

        private void Init(string publicId, string systemId, int lineNumber, int columnNumber)
        {
            this.publicId = publicId;
            this.systemId = systemId;
            this.lineNumber = lineNumber;
            this.columnNumber = columnNumber;
        }

        public virtual string GetPublicId()
        {
            return publicId;
        }

        public virtual string GetSystemId()
        {
            return systemId;
        }

        public virtual int GetLineNumber()
        {
            return lineNumber;
        }

        public virtual int GetColumnNumber()
        {
            return columnNumber;
        }
    }
}
