/*
 * Immutable character-data event for the XML stream reader, holding the text plus two flags that
 * say whether it is whitespace and whether that whitespace is ignorable. The six constructors
 * differ only in whether a Location is passed to the base event and which flags are set; any flag
 * not given is false. The event reports type CHARACTERS, so IsCharacters is the only type
 * predicate that answers true. Writing the event out as encoded Unicode is not supported.
 */
using System;

using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// XmlReaderCharacters
    /// </summary>
    /// <date>11/10/2005</date>
    public class XmlReaderCharacters : XmlReaderEvent, Characters
    {
        /// <summary>
        /// The text is kept exactly as given, and nothing here checks that it agrees with the
        /// whitespace flags.
        /// </summary>
        private readonly string data;
        private readonly bool whitespace;
        /// <summary>
        /// Only the constructors with three or four arguments can set this flag; the others leave
        /// it false.
        /// </summary>
        private readonly bool ignorable;

        /// <param name="data"></param>
        public XmlReaderCharacters(string data)
        {
            this.data = data;
            whitespace = false;
            ignorable = false;
        }

        /// <param name="loc"></param>
        /// <param name="data"></param>
        public XmlReaderCharacters(Location loc, string data) :
            base(loc)
        {
            this.data = data;
            whitespace = false;
            ignorable = false;
        }

        /// <param name="data"></param>
        /// <param name="whitespace"></param>
        public XmlReaderCharacters(string data, bool whitespace)
        {
            this.data = data;
            this.whitespace = whitespace;
            ignorable = false;
        }

        /// <param name="loc"></param>
        /// <param name="data"></param>
        /// <param name="whitespace"></param>
        public XmlReaderCharacters(Location loc, string data, bool whitespace) :
            base(loc)
        {
            this.data = data;
            this.whitespace = whitespace;
            ignorable = false;
        }

        /// <param name="data"></param>
        /// <param name="whitespace"></param>
        /// <param name="ignorable"></param>
        public XmlReaderCharacters(string data, bool whitespace, bool ignorable)
        {
            this.data = data;
            this.whitespace = whitespace;
            this.ignorable = ignorable;
        }

        /// <param name="loc"></param>
        /// <param name="data"></param>
        /// <param name="whitespace"></param>
        /// <param name="ignorable"></param>
        public XmlReaderCharacters(Location loc, string data, bool whitespace, bool ignorable) :
            base(loc)
        {
            this.data = data;
            this.whitespace = whitespace;
            this.ignorable = ignorable;
        }

        /// <returns>the characters event type</returns>
        public override int GetEventType()
        {
            // Consumers that switch on the event type see CHARACTERS here, which matches
            // IsCharacters answering true below.
            return XMLStreamConstants.CHARACTERS;
        }

        /// <returns></returns>
        public override bool IsStartElement()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsAttribute()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsNamespace()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsEndElement()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsEntityReference()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsProcessingInstruction()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsCharacters()
        {
            return true;
        }

        /// <returns></returns>
        public override bool IsStartDocument()
        {
            return false;
        }

        /// <returns></returns>
        public override bool IsEndDocument()
        {
            return false;
        }

        /// <param name="writer"></param>
        public override void WriteAsEncodedUnicode(Writer writer)
        {
            // Writing this event to a Writer always throws UnsupportedOperationException, so
            // callers must serialize the text from GetData themselves.
            throw new Masquerade.Lang.UnsupportedOperationException();
        }

        /// <returns></returns>
        public String GetData()
        {
            return data;
        }

        /// <returns></returns>
        public Boolean IsWhiteSpace()
        {
            return whitespace;
        }

        /// <returns></returns>
        public virtual Boolean IsCData()
        {
            // This method is virtual so that a subclass can report CDATA sections; in this class
            // it is always false.
            return false;
        }

        /// <returns></returns>
        public Boolean IsIgnorableWhiteSpace()
        {
            // This flag is returned independently of IsWhiteSpace, and nothing here forces the two
            // to agree.
            return ignorable;
        }
    }
}
