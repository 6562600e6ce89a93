/*
 * Represents one namespace declaration as an immutable event that can also be read as an
 * attribute, with a prefix, URI, name, value, type and specified flag; GetEventType reports
 * NAMESPACE and IsNamespace is the only test answering true.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Namespace declaration event. As an attribute it is named xmlns (default namespace) or
    /// xmlns:prefix, with the namespace URI as its value.
    /// </summary>
    public class XmlReaderNamespace : XmlReaderEvent, Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace
    {
        /// <summary>
        /// The namespace that both forms of GetName place the xmlns attribute in.
        /// </summary>
        private const string XMLNS_ATTRIBUTE_NS_URI = "http://www.w3.org/2000/xmlns/";

        private readonly string prefix;
        private readonly string namespaceURI;

        /// <summary>
        /// Declares the default namespace.
        /// </summary>
        public XmlReaderNamespace(Location location, string namespaceURI) : this(location, "", namespaceURI)
        {
        }

        public XmlReaderNamespace(Location location, string prefix, string namespaceURI) : base(location)
        {
            // A null prefix is stored as empty, so it counts as the default declaration; (loc,
            // null, uri) and (loc, "", uri) give equal results.
            this.prefix = prefix == null ? "" : prefix;
            this.namespaceURI = namespaceURI;
        }

        public string GetPrefix()
        {
            return prefix;
        }

        public string GetNamespaceURI()
        {
            return namespaceURI;
        }

        public bool IsDefaultNamespaceDeclaration()
        {
            return prefix.Length == 0;
        }

        public QName GetName()
        {
            if (IsDefaultNamespaceDeclaration())
            {
                // Local part xmlns with an empty prefix is the plain xmlns attribute.
                return new QName(XMLNS_ATTRIBUTE_NS_URI, "xmlns", "");
            }
            // QName takes namespace URI, local part and prefix in that order, so prefix p gives
            // local part p under prefix xmlns, read as xmlns:p.
            return new QName(XMLNS_ATTRIBUTE_NS_URI, prefix, "xmlns");
        }

        public string GetValue()
        {
            // The attribute value is the declared URI, the same string GetNamespaceURI returns.
            return namespaceURI;
        }

        public string GetDTDType()
        {
            // Reported with the fixed attribute type CDATA, whatever the document declared.
            return "CDATA";
        }

        public bool IsSpecified()
        {
            return true;
        }

        public override int GetEventType()
        {
            return XMLStreamConstants.NAMESPACE;
        }

        public override bool IsStartElement()
        {
            return false;
        }

        public override bool IsAttribute()
        {
            // Answers false even though this event offers attribute accessors; callers must use
            // IsNamespace to recognise it.
            return false;
        }

        public override bool IsNamespace()
        {
            return true;
        }

        public override bool IsEndElement()
        {
            return false;
        }

        public override bool IsEntityReference()
        {
            return false;
        }

        public override bool IsProcessingInstruction()
        {
            return false;
        }

        public override bool IsCharacters()
        {
            return false;
        }

        public override bool IsStartDocument()
        {
            return false;
        }

        public override bool IsEndDocument()
        {
            return false;
        }

        /// <summary>
        /// Always raises UnsupportedOperationException, as the other reader events do.
        /// </summary>
        public override void WriteAsEncodedUnicode(Writer writer)
        {
            throw new UnsupportedOperationException();
        }
    }
}
