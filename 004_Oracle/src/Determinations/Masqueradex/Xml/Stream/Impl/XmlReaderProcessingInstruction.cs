/*
 * Holds a processing instruction read from XML as an immutable event with a target and optional
 * data; GetEventType reports PROCESSING_INSTRUCTION, and IsProcessingInstruction is the only test
 * answering true.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Processing instruction event; the data is null when none was given.
    /// </summary>
    public class XmlReaderProcessingInstruction : XmlReaderEvent, ProcessingInstruction
    {
        /// <summary>
        /// Stored as passed; no constructor checks it for null or empty.
        /// </summary>
        private readonly string target;
        private readonly string data;

        /// <summary>
        /// Leaves data at its default null and builds the base without a location.
        /// </summary>
        public XmlReaderProcessingInstruction(string target)
        {
            this.target = target;
        }

        /// <summary>
        /// No location is given, so the base is built through its parameterless constructor.
        /// </summary>
        public XmlReaderProcessingInstruction(string target, string data)
        {
            this.target = target;
            this.data = data;
        }

        /// <summary>
        /// Passes the location to the base and stores target and data unchanged; for example,
        /// target t with data d gives GetTarget t and GetData d.
        /// </summary>
        public XmlReaderProcessingInstruction(Location location, string target, string data) : base(location)
        {
            this.target = target;
            this.data = data;
        }

        public string GetTarget()
        {
            return target;
        }

        public string GetData()
        {
            // An empty string and null stay distinct: only the one-argument constructor yields
            // null, unless null is passed in.
            return data;
        }

        public override int GetEventType()
        {
            return XMLStreamConstants.PROCESSING_INSTRUCTION;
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
            return true;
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
