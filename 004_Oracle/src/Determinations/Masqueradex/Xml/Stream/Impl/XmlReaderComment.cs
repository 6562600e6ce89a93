/*
 * Holds one comment read from XML as an immutable event: the text is fixed at construction,
 * GetEventType reports COMMENT, and every Is test answers false, since none of them names a
 * comment.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Comment event; GetText is the comment without its delimiters.
    /// </summary>
    public class XmlReaderComment : XmlReaderEvent, Comment
    {
        /// <summary>
        /// Kept exactly as passed, including null; GetText hands back the same string.
        /// </summary>
        private readonly string text;

        /// <summary>
        /// With no location, the base is built through its parameterless constructor.
        /// </summary>
        public XmlReaderComment(string text)
        {
            this.text = text;
        }

        public XmlReaderComment(Location location, string text) : base(location)
        {
            this.text = text;
        }

        public string GetText()
        {
            return text;
        }

        public override int GetEventType()
        {
            // Callers tell a comment apart by this value, as no Is test answers true for it.
            return XMLStreamConstants.COMMENT;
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
