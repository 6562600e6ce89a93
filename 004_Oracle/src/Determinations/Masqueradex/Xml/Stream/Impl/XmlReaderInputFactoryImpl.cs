using System;
using System.Text;
using System.Xml;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Creates readers over System.Xml.XmlReader. Comments, processing instructions and
    /// whitespace are kept, so the readers report them; the underlying stream is not closed by
    /// the readers.
    /// </summary>
    internal class XmlReaderInputFactoryImpl : XMLInputFactory
    {
        private bool supportingExternalEntities = false;

        public override XMLStreamReader CreateXMLStreamReader(InputStream stream)
        {
            return new XmlStreamReaderImpl(stream, CreateSettings());
        }

        public override XMLStreamReader CreateXMLStreamReader(InputStream stream, string encoding)
        {
            // Encoding.GetEncoding throws for an unknown name before any reader is created.
            return new XmlStreamReaderImpl(stream, Encoding.GetEncoding(encoding), CreateSettings());
        }

        public override XMLStreamReader CreateXMLStreamReader(Reader reader)
        {
            return new XmlStreamReaderImpl(reader.TextReader, CreateSettings());
        }

        public override XMLEventReader CreateXMLEventReader(InputStream stream)
        {
            return new XmlEventReaderReaderImpl(XmlReader.Create(stream.Stream, CreateSettings()));
        }

        /// <summary>
        /// The value may be a library Boolean or a bool.
        /// </summary>
        public override void SetProperty(string name, Object value)
        {
            if (!IS_SUPPORTING_EXTERNAL_ENTITIES.Equals(name))
            {
                throw new IllegalArgumentException(string.Format("Property {0} is not supported.", name));
            }
            Oracle.Determinations.Masquerade.Lang.Boolean b = value as Oracle.Determinations.Masquerade.Lang.Boolean;
            supportingExternalEntities = b != null ? b.BooleanValue() : (bool)value;
        }

        /// <summary>
        /// Without external entity support a DOCTYPE is skipped and nothing outside the document
        /// is fetched.
        /// </summary>
        private XmlReaderSettings CreateSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = false;
            settings.IgnoreWhitespace = false;
            settings.IgnoreProcessingInstructions = false;
            if (supportingExternalEntities)
            {
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = new XmlUrlResolver();
            }
            else
            {
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
            }
            return settings;
        }
    }
}
