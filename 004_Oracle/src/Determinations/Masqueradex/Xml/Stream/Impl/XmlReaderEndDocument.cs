/*
 * Signals the end of a document as an event with no data beyond an optional location; GetEventType
 * reports END_DOCUMENT, and IsEndDocument is the only one of its tests answering true.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// End of document event.
    /// </summary>
    public class XmlReaderEndDocument : XmlReaderEvent, EndDocument
    {
        /// <summary>
        /// Leaves the location to the base's parameterless constructor.
        /// </summary>
        public XmlReaderEndDocument()
        {
        }

        /// <summary>
        /// The location is handed to the base unchanged.
        /// </summary>
        public XmlReaderEndDocument(Location location) : base(location)
        {
        }

        public override int GetEventType()
        {
            return XMLStreamConstants.END_DOCUMENT;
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
            // A document's start and end are separate events, so this answers false here.
            return false;
        }

        public override bool IsEndDocument()
        {
            return true;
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
