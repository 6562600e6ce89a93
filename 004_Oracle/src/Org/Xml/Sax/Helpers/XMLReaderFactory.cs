using Oracle.Determinations.Masqueradex.Xml.Parsers;

using Org.Xml.Sax;

namespace Org.Xml.Sax.Helpers {
    /// <summary>
    /// Factory for creating an XML reader.
    /// <p>The class of the XML reader that is created is currently
    /// hard-coded.</p>
    /// </summary>
    /// <seealso cref="Org.Xml.Sax.XMLReader"/>
    /// <seealso cref="Org.Xml.Sax.EntityResolver"/>
    /// <seealso cref="Org.Xml.Sax.DTDHandler"/>
    /// <seealso cref="Org.Xml.Sax.ContentHandler"/>
    /// <seealso cref="Org.Xml.Sax.ErrorHandler"/>
    public static class XMLReaderFactory {
        private const string property = "org.xml.sax.driver";

        /// <summary>
        /// Create an XML reader.
        /// </summary>
        public static XMLReader CreateXMLReader() {
            // Always returns a new XMLReaderImpl. No system property or other setting is
            // consulted, so every call gives a separate reader.
            return new XMLReaderImpl();
        }
    }
}
