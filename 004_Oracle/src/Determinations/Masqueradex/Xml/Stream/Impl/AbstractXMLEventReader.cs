/*
 * Base event reader that builds iteration and tag scanning on two abstract methods, NextEvent and
 * Peek, which subclasses implement. The protected lastEventType is the shared state: it starts at
 * -1, HasNext compares it with END_DOCUMENT, and GetElementText reads it to know where the stream
 * stands, so only subclasses, which hand out the events, can keep it current. NextTag skips
 * comments and whitespace-only text up to the next start or end tag; GetElementText gathers text
 * up to the matching end tag.
 */
using System;
using System.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
	abstract public class AbstractXMLEventReader :  XMLEventReader, Iterator
	{
        protected int lastEventType;

		public AbstractXMLEventReader()
		{
			lastEventType = -1;
		}

		public bool HasNext()
		{
			return lastEventType != XMLStreamConstants.END_DOCUMENT;
		}

		abstract public Object Next();

		abstract public void Remove();

		abstract public void Close();


        public object GetProperty(string name)
		{
			return null;
		}

        public XMLEvent NextTag()
        {
            XMLEvent event_;
            int eventType;

            // skip over the document start and the DTD at the begin of the doc
            if (lastEventType <= 0) 
            {
                do 
                {
                    event_ = NextEvent();
                    eventType = event_.GetEventType();
                } while (eventType == XMLStreamConstants.START_DOCUMENT || eventType == XMLStreamConstants.DTD);
            }
            else 
            {
                event_ = NextEvent();
                eventType = event_.GetEventType();
            }

            // Only comments and whitespace-only character events may come between; e.g. the text
            // "abc" before the next tag throws XMLStreamException.
            while (eventType != XMLStreamConstants.START_ELEMENT && eventType != XMLStreamConstants.END_ELEMENT) 
            {
                if (eventType == XMLStreamConstants.COMMENT
                    || (eventType == XMLStreamConstants.CHARACTERS && ((Characters) event_).IsWhiteSpace()))
                {
                    // Skip insignificant events...  
                } 
                else 
                {
                    throw new XMLStreamException("Encountered a non-ignorable event while scanning for next tag");
                }
                event_ = NextEvent();
                eventType = event_.GetEventType();
            }

            return event_;

        }

        public string GetElementText()
        {
        
            // Precondition: the last event handed out must be a start element, checked through
            // lastEventType, which subclasses maintain.
            if (lastEventType != XMLStreamConstants.START_ELEMENT) {
                throw new XMLStreamException("Current element is not a start element");
            }

            XMLEvent event_ = NextEvent();
            int eventType = event_.GetEventType();

            StringBuilder buf = new StringBuilder();
            while (eventType != XMLStreamConstants.END_ELEMENT)
            {
                // Comments inside the element are dropped; any other event, such as a nested start
                // element, throws, so mixed content cannot be read this way.
                if (eventType == XMLStreamConstants.CHARACTERS || eventType == XMLStreamConstants.CDATA
                    || eventType == XMLStreamConstants.SPACE)
                {
                    buf.Append(((Characters) event_).GetData());
                }
                else if (eventType != XMLStreamConstants.COMMENT)
                {
                    throw new XMLStreamException("Expecting character content for element text");
                }
                event_ = NextEvent();
                eventType = event_.GetEventType();
            }
            return buf.ToString();
        }

		public abstract XMLEvent NextEvent();

		public abstract XMLEvent Peek();
	}
}
