using System;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Util.Xml
{
    using Oracle.Determinations.Masqueradex.Xml.Stream;
    using Oracle.Determinations.Masqueradex.Xml.Namespace;

    /// <summary>
    /// Utilities for the Determinations XML representation, including reading utilities.
    /// </summary>
    public static class XMLUtilities
    {
        /// <summary>
        /// Escapes a string for use in XML content, e.g. when writing into element text or as an attribute value.  This
        /// performs standard escaping, such as replacing "&lt;" with "&amp;lt;".
        /// </summary>
        /// <param name="source">the source string to be escaped</param>
        /// <returns>the string escaped</returns>
        public static String EscapeXML(String source)
        {
            // A null input passes straight through as null rather than raising.
            if (source == null)
            {
                return null;
            }
            // The buffer is created lazily, so a string with nothing to escape is returned as the
            // same instance without copying.
            StringBuffer escaped = null;
            int i = 0;
            int segmentStart = 0;
            for (int n = source.Length; i < n; i++)
            {
                char c = source[i];
                // This first switch only filters: every character outside the four listed
                // continues the loop, so the second switch sees only those four.
                switch (c)
                {
                    case '"':
                    case '&':
                    case '>':
                    case '<':
                        break;

                    default:
                        continue;
                }
                if (escaped == null)
                {
                    escaped = new StringBuffer();
                }
                // Copies the unescaped run since the previous special character; segmentStart
                // always points just past the last one replaced.
                if (segmentStart < i)
                {
                    // JavaString.Substring is called with an end index, not a length, so this
                    // copies characters segmentStart to i-1.
                    escaped.Append(JavaString.Substring(source, segmentStart, i));
                }
                // Apostrophes are not escaped, so the output is meant for double-quoted attribute
                // values and element text.
                switch (c)
                {
                    case '"':
                        escaped.Append("&quot;");
                        break;

                    case '<':
                        escaped.Append("&lt;");
                        break;

                    case '&':
                        escaped.Append("&amp;");
                        break;

                    case '>':
                        escaped.Append("&gt;");
                        break;

                    // Unreachable while both switches list the same four characters; keep them in
                    // step when adding a character.
                    default:
                        throw new IllegalStateException("XML encoder encountered an unexpected character to escape");
                }
                segmentStart = i + 1;
            }

            if (escaped == null)
            {
                return source;
            }

            // After the loop i equals the source length, so this appends the tail after the last
            // replaced character.
            if (segmentStart < i)
            {
                escaped.Append(JavaString.Substring(source, segmentStart, i));
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Given an input stream, get the next significant XML event, skipping white space. If no element is found,
        /// null is returned.
        /// </summary>
        /// <param name="reader">the XML input stream</param>
        /// <returns>the next meaningful XML event, or null if no more exist</returns>
        public static XMLEvent GetNextSignificantEvent(XMLEventReader reader)
        {
            return GetNextSignificantEvent(reader, false);
        }

        /// <summary>
        /// Get the next significant XML events, skipping white space. If no element is found, null is returned.
        /// </summary>
        /// <param name="reader">the XML input stream</param>
        /// <param name="peek">true to peek instead of advancing the iterator</param>
        /// <returns>the next meaningful XML event, or null if no more exist</returns>
        public static XMLEvent GetNextSignificantEvent(XMLEventReader reader, bool peek)
        {
            while (reader.HasNext())
            {
                XMLEvent Event;
                if (peek)
                {
                    Event = reader.Peek();
                }
                else
                {
                    Event = reader.NextEvent();
                }

                // Comments are dropped unconditionally, whatever their content.
                if (Event.GetEventType() != XMLStreamConstants.COMMENT)
                {
                    // Character events that are whitespace only are skipped; any other event type
                    // is returned.
                    if (!Event.IsCharacters() || Event.AsCharacters().GetData().Trim().Length > 0)
                    {
                        return Event;
                    }
                }

                if (peek)
                {
                    reader.NextEvent();
                }
            }

            return null;
        }

        /// <summary>
        /// Get all the <code>Characters</code> from an XML stream, up until the first non-<code>Character</code> event.
        /// </summary>
        /// <param name="reader">the XML input stream</param>
        /// <returns>the character events as a string</returns>
        public static string GetAllCharacters(XMLEventReader reader)
        {
            StringBuffer builder = new StringBuffer();
            // Loops while the next significant event is character data; a null peek at the end of
            // the stream throws here.
            while (XMLUtilities.GetNextSignificantEvent(reader, true).IsCharacters())
            {
                // The peek above already consumed any whitespace, so this call reads exactly the
                // character event that was peeked.
                XMLEvent textEvent = XMLUtilities.GetNextSignificantEvent(reader);
                builder.Append(textEvent.AsCharacters().GetData());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Get all the <code>Characters</code> from an XML stream, up until the first non-<code>Character</code> event.
        /// </summary>
        /// <param name="reader">the XML input stream</param>
        /// <param name="event">the event used to start reading characters</param>
        /// <returns>the character events as a string</returns>
        public static string GetAllCharacters(XMLEventReader reader, XMLEvent Event)
        {
            StringBuffer builder = new StringBuffer();
            // Returns an empty string when the starting event is not character data, and reads
            // nothing more from the stream.
            if (Event.IsCharacters())
            {
                builder.Append(Event.AsCharacters().GetData());
                while (Event.IsCharacters())
                {
                    // A null result at the end of the stream throws on the following IsCharacters
                    // call.
                    Event = XMLUtilities.GetNextSignificantEvent(reader, true);
                    if (Event.IsCharacters())
                    {
                        Event = XMLUtilities.GetNextSignificantEvent(reader);
                        builder.Append(Event.AsCharacters().GetData());
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Check if the character content needs a CDATA section to keep it intact.
        /// </summary>
        /// <param name="text">The text to check</param>
        /// <returns>Returns true if the text starts or ends with white-space</returns>
        public static bool NeedsCDATA(String text)
        {
            if (text == null)
            {
                return false;
            }
            // True when the text has leading or trailing whitespace, which a reader that trims
            // character data would otherwise lose.
            if (text.Trim().Length != text.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the given tag contents is the start tag for the the specified element name.
        /// </summary>
        /// <param name="tagContents">the XML event</param>
        /// <param name="tag">the tag to check</param>
        /// <returns>true if the event if for the given tag</returns>
        public static bool IsStartEventForTag(XMLEvent tagContents, String tag)
        {
            // Matches the local part of the name only, so the namespace and prefix are ignored.
            return tagContents.IsStartElement() && tagContents.AsStartElement().GetName().GetLocalPart().Equals(tag);
        }

        /// <summary>
        /// Check if the given tag contents is the end tag for the the specified element name.
        /// </summary>
        /// <param name="tagContents">the XML event</param>
        /// <param name="tag">the tag to check</param>
        /// <returns>true if the event if for the given tag</returns>
        public static bool IsEndEventForTag(XMLEvent tagContents, String tag)
        {
            return tagContents.IsEndElement() && tagContents.AsEndElement().GetName().GetLocalPart().Equals(tag);
        }

        /// <summary>
        /// Advance the stream up until the given tag is found.
        /// </summary>
        /// <param name="reader">the stream</param>
        /// <param name="tag">the tag to find</param>
        public static void ReadToStartElement(XMLEventReader reader, String tag)
        {
            // Consumes events up to and including the matching start tag; the stream must contain
            // it, or NextEvent is reached past the end.
            for (XMLEvent Event = reader.NextEvent(); !XMLUtilities.IsStartEventForTag(Event, tag); Event = reader.NextEvent())
            {
                ;
            }
        }

        /// <summary>
        /// Advance the stream up until the next start element.
        /// </summary>
        /// <param name="reader">the stream</param>
        /// <returns>the start element</returns>
        public static StartElement ReadToNextStartElement(XMLEventReader reader)
        {
            // The returned start element has already been consumed from the stream.
            XMLEvent Event = reader.NextEvent();
            while (!Event.IsStartElement())
            {
                Event = reader.NextEvent();
            }
            return Event.AsStartElement();
        }

        /// <summary>
        /// Retrieves an attribute's value, or the given default if the attribute is not present.
        /// </summary>
        /// <param name="element">the element to read from</param>
        /// <param name="name">the attribute's name</param>
        /// <param name="defaultValue">the default value</param>
        /// <returns>the attribute's value</returns>
        public static string GetAttributeValue(StartElement element, QName name, string defaultValue)
        {
            // An attribute present with an empty value is returned as empty, not replaced by the
            // default.
            string value = defaultValue;
            RBAttr attribute = element.GetAttributeByName(name);
            if (attribute != null)
            {
                value = attribute.GetValue();
            }
            return value;
        }
    }
}
