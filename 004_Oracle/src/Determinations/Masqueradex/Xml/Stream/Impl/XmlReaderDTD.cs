/*
 * Wraps a document type declaration read from XML as an immutable event whose event type is DTD;
 * the declaration string is stored as given and every Is test answers false.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Document type declaration event holding the declaration text only: no processed form,
    /// notations or entities are kept, so those lists are empty.
    /// </summary>
    public class XmlReaderDTD : XmlReaderEvent, DTD
    {
        /// <summary>
        /// Raw declaration text, possibly null; nothing here parses it, so notations and entities
        /// named in it do not reach GetNotations or GetEntities.
        /// </summary>
        private readonly string dtd;

        /// <summary>
        /// Unlike the comment, end and processing instruction events, this type has no constructor
        /// without a location.
        /// </summary>
        public XmlReaderDTD(Location location, string dtd) : base(location)
        {
            this.dtd = dtd;
        }

        public string GetDocumentTypeDeclaration()
        {
            // Returns the stored string unchanged, without trimming or parsing.
            return dtd;
        }

        public object GetProcessedDTD()
        {
            return null;
        }

        public List GetNotations()
        {
            return Collections.EMPTY_LIST;
        }

        public List GetEntities()
        {
            return Collections.EMPTY_LIST;
        }

        public override int GetEventType()
        {
            // GetEventType is the only way to recognise this event, as no Is test covers a DTD.
            return XMLStreamConstants.DTD;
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
