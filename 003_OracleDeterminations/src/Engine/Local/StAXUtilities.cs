namespace Oracle.Determinations.Engine.Local 
{
    using System;
    using Masquerade.Lang;
    using Masqueradex.Xml.Stream;
    using Masqueradex.Xml.Stream.Events;
    
  /// <summary> This is a set of utility methods to evaluate events from an StAX event stream.</summary>
    public static class StAXUtilities
    {
        /// <summary>This will advance the event reader until a start element or end element is encountered.
        /// It will return the event that will be returned subsequently by getEvent(), but it won't
        /// throw the event away--it's just a "look ahead".  If whitespace only character data is encountered,
        /// it is simply thrown away without comment. If anything else is encountered, an IllegalArgumentException
        /// will be thrown.
        /// </summary>
        /// <param name="reader">The StAX XMLEventReader that contains events from the current document.
        /// return: the next event that would be returned by getEvent() that is a start element or an end element.</param>
        /// <returns>
        /// </returns>
        public static XMLEvent PeekNextTag(XMLEventReader reader)
        {
            // Peek leaves the event in the reader, so the tag returned here is still the next
            // event a caller will consume.
            XMLEvent nextEvent = reader.Peek();
            // Only whitespace text may sit before the next tag; the loop discards it one event at
            // a time and rejects comments, processing instructions and any other event kind.
            while (!nextEvent.IsStartElement() && !nextEvent.IsEndElement())
            {        
                if (nextEvent.IsCharacters())
                {
                    Characters chars = nextEvent.AsCharacters();
                    if (!chars.IsWhiteSpace())
                        throw new IllegalArgumentException("Character data cannot contain content here");
                }
                else
                    throw new IllegalArgumentException("Unexpected XML token encountered");

                // Consume the whitespace event just checked, so the next Peek looks at the event
                // after it.
                reader.NextEvent();
                nextEvent = reader.Peek();
            }

            return nextEvent;
        }

        /// <summary>This will find the next start tag in the stream of events from an XMLEventReader.
        /// If characters data that consists of white space is encountered, it is thrown away.
        /// If any other character data is encountered, or non start elements encountered in the stream,
        /// an IllegalArgumentException is thrown.
        /// </summary>
        /// <param name="reader">The stream of event from the XML document to test</param>
        /// <returns>
        /// StartElement that is encountered.
        /// </returns>
        public static StartElement NextStartTag(XMLEventReader reader)
        {
            // NextTag already skips whitespace and fails on other content; the loop below is a
            // second check for character events that still come back.
            XMLEvent nextEvent = reader.NextTag();
            while (nextEvent.IsCharacters())
            {
                Characters chars = nextEvent.AsCharacters();
                if (!chars.IsWhiteSpace())
                    throw new IllegalArgumentException("Character data cannot contain content here");

                nextEvent = reader.NextTag();
            }
                
            // An end element here means the enclosing element closed before the start tag the
            // caller expected.
            if (!nextEvent.IsStartElement())
                throw new IllegalArgumentException("Start element expected");
            return nextEvent.AsStartElement();
        }
    
        /// <summary>If an end element is immediately next, this method simply throws it away.
        /// Otherwise, it's considered an illegal argument; this is just a helper method to verify
        /// that the next event is the end of a tag and to discard said element.
        /// </summary>
        /// <param name="reader">The stream of event from the XML document to test</param>
        public static void NextEndTag(XMLEventReader reader)
        {
            // This consumes the tag even when it is not an end element, so the stream has already
            // moved on when the exception is thrown.
            if (!reader.NextTag().IsEndElement())
                throw new IllegalArgumentException("End element expected");
        }
        
        /// <summary>Answer any character data that's currently in the element stream.  If none is present,
        /// return null.  Empty character elements are returned as empty strings, not null.
        /// </summary>
        /// <param name="reader">The stream of event from the XML document to test</param>
        /// <returns>
        /// A string containing the text data.
        /// </returns>
        public static string GetTextData(XMLEventReader reader)
        {
            // Peek rather than NextEvent, so a non-text event stays in the stream for the caller
            // when null is returned.
            XMLEvent e = reader.Peek();
            if (e.IsCharacters())
            {
                StringBuffer sb = new StringBuffer();
                // Collate text, merging CDATA and non-CDATA events
                do
                {
                    // The event is consumed first, but e still holds it, so its data can be
                    // appended on the next line.
                    reader.NextEvent();
                    sb.Append(((Characters)e).GetData());
                    e = reader.Peek();
                }
                while (e.IsCharacters());
            
                return sb.ToString();
            }

            return null;    
        }

        /// <summary>Brute force method for skipping contents in an element.
        /// </summary>
        /// <param name="reader">The stream of event from the XML document to test</param>
        internal static void SkipToEndElement(XMLEventReader reader)
        {
            // Starts at 1 because the caller has already consumed the start tag of the element
            // being skipped. For example, with <a><b/></a>, the depth goes 1, 2, 1, 0 and the loop
            // stops right after </a>.
            int depth = 1;
            while (depth > 0)
            {
                XMLEvent e = reader.NextEvent();
                if (e.IsStartElement())
                    depth++;
                else if (e.IsEndElement())
                    depth--;
            }            
        }

        /// <summary>
        /// Determines if this event is a Start element event with the 
        /// specified name. If true it indicates the attributes should be read.
        /// </summary>
        /// <param name="Event">Current event in the event stream.</param>
        /// <param name="elementName">The XML element name.</param>
        /// <returns>Whether the name of this event == elementName</returns>
        public static bool IsElement(XMLEvent Event, string elementName)
        {
            // Only the local part of the name is compared, so a namespace prefix or URI does not
            // affect the match.
            return (Event.IsStartElement() &&
                    Event.AsStartElement().GetName().GetLocalPart().Equals(elementName));
        }
    }
}
