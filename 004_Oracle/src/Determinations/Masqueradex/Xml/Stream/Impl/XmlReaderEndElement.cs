/*
 * Represents a closing tag as an immutable event with its qualified name and, optionally, the
 * namespace declarations that end with it; GetEventType reports END_ELEMENT, and IsEndElement is
 * the only test answering true.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Closing tag event with the namespaces that go out of scope; without them GetNamespaces
    /// iterates over nothing.
    /// </summary>
    public class XmlReaderEndElement : XmlReaderEvent, EndElement
    {
        /// <summary>
        /// The closing tag's qualified name, stored as passed; no constructor checks it for null.
        /// </summary>
        private readonly QName name;
        /// <summary>
        /// Null when either of the first two constructors is used; GetNamespaces checks for that
        /// rather than an empty array being stored.
        /// </summary>
        private readonly Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace[] namespaces;

        public XmlReaderEndElement(QName name)
        {
            this.name = name;
        }

        public XmlReaderEndElement(Location location, QName name) : base(location)
        {
            this.name = name;
        }

        public XmlReaderEndElement(Location location, QName name, Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace[] namespaces) : base(location)
        {
            this.name = name;
            // The array is stored by reference, not copied, so later changes the caller makes to
            // it show through GetNamespaces.
            this.namespaces = namespaces;
        }

        public QName GetName()
        {
            return name;
        }

        public Iterator GetNamespaces()
        {
            if (namespaces == null)
            {
                return Collections.EMPTY_LIST.Iterator();
            }
            // Yields the stored namespaces in array order, so an array of two declarations gives
            // two items, first element first.
            return Arrays.AsList(namespaces).Iterator();
        }

        public override int GetEventType()
        {
            return XMLStreamConstants.END_ELEMENT;
        }

        public override bool IsStartElement()
        {
            return false;
        }

        public override bool IsAttribute()
        {
            return false;
        }

        public override bool IsNamespace()
        {
            return false;
        }

        public override bool IsEndElement()
        {
            return true;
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
