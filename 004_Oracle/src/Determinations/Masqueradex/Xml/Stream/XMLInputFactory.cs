using Oracle.Determinations.Masqueradex.Xml.Stream.Impl;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
    /// <summary>
    /// Abstract factory for XML stream and event readers.
    /// </summary>
    public abstract class XMLInputFactory
    {
        /// <summary>
        /// Whether external entities and DTDs are resolved. Default false.
        /// </summary>
        public const string IS_SUPPORTING_EXTERNAL_ENTITIES = "javax.xml.stream.isSupportingExternalEntities";

        public abstract XMLStreamReader CreateXMLStreamReader(Oracle.Determinations.Masquerade.IO.InputStream stream);

        /// <summary>
        /// Decodes the stream with the named encoding, whatever the XML declaration says.
        /// </summary>
        public abstract XMLStreamReader CreateXMLStreamReader(Oracle.Determinations.Masquerade.IO.InputStream stream, string encoding);

        public abstract XMLStreamReader CreateXMLStreamReader(Oracle.Determinations.Masquerade.IO.Reader reader);

        public abstract XMLEventReader CreateXMLEventReader(Oracle.Determinations.Masquerade.IO.InputStream stream);

        /// <summary>
        /// Takes effect for readers created afterwards. An unsupported name throws
        /// IllegalArgumentException.
        /// </summary>
        public abstract void SetProperty(string name, object value);

        protected internal XMLInputFactory()
        {
        }

        /// <summary>
        /// Every call returns a new XmlReaderInputFactoryImpl.
        /// </summary>
        public static XMLInputFactory NewInstance()
        {
            return new XmlReaderInputFactoryImpl();
        }
    }
}
