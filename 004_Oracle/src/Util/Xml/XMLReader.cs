/*
 * Steps through an XMLStreamReader as a pull parser, holding back at most one event for reuse and
 * keeping a stack of entered element names in m_Context. EnterElement moves into the next child
 * element and pushes its name. GetString collects text up to the enclosing end tag. LeaveElement
 * skips ahead to the end tag of the innermost entered element and pops its name. Each LeaveElement
 * must therefore follow a successful EnterElement. Both constructors turn off support for external
 * entities before creating the stream reader.
 */
using System;

using log4net;

using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Util.Xml
{
    public class XMLReader
    {
        internal bool m_PutBack;
        internal int m_CurrentEvent;
        internal XMLStreamReader m_Reader;
        internal Stack m_Context = new Stack();

        public XMLReader( InputStream stream )
        {
            XMLInputFactory factory = XMLInputFactory.NewInstance();
            factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
            m_Reader = factory.CreateXMLStreamReader( stream );
        }

        public XMLReader( Reader reader )
        {
            XMLInputFactory factory = XMLInputFactory.NewInstance();
            factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
            m_Reader = factory.CreateXMLStreamReader(reader);
        }

		/// <summary>
		/// No parsing happens here; events are read only when one of the navigation methods is
		/// called.
		/// </summary>
		public static XMLReader Parse(String xml)
		{
			return new XMLReader(new StringReader(xml));
		}
        
        private int Next()
        {
            // After a putback, the same event is returned once more without moving the underlying
            // reader.
            if( m_PutBack ) {
                m_PutBack = false;
                return m_CurrentEvent;
            }
            else {
                m_CurrentEvent = m_Reader.Next();
                return m_CurrentEvent;
            }
        }

        private void Putback() 
        {
            m_PutBack = true;
        }
		
		public virtual String GetAttribute(String attributeName) {
			// Attributes are matched on local name only and are read from the current event, so
			// this gives meaningful results right after EnterElement stops on a start tag.
			for (int i = 0; i < m_Reader.GetAttributeCount(); i++) {
				if (attributeName.Equals(m_Reader.GetAttributeLocalName(i))) {
					return m_Reader.GetAttributeValue(i);
				}
			}
			
			return null;
		}

		public virtual String EnterElement() {
			int eventType;
			while ((eventType = Next()) != XMLStreamConstants.START_ELEMENT) {
				// An end tag or the end of the document means there are no more children. The
				// event is put back so that a following LeaveElement or GetString still sees it.
				// Text and other events are skipped.
				if (eventType == XMLStreamConstants.END_DOCUMENT || eventType == XMLStreamConstants.END_ELEMENT) {
					Putback();
					return null;
				}
			}
			
			String localName = m_Reader.GetLocalName();
			m_Context.Push(localName);
			
			return localName;
		}
		
		/// <summary>
		/// Sibling elements with other names are skipped, and their nesting is tracked in a local
		/// stack so that only direct children can match. For example, when looking for c in
		/// &lt;b&gt;&lt;c/&gt;&lt;/b&gt;&lt;c/&gt;, b and the inner c are pushed, both end tags pop
		/// them, and only the outer c matches.
		/// </summary>
		public virtual bool EnterElement(String element) {
			Stack stack = new Stack();

			while (true) {
				int eventType = Next();
				
				if (eventType == XMLStreamConstants.END_DOCUMENT) {
					throw new RuntimeException("Expected " + element);
				} else if (eventType == XMLStreamConstants.START_ELEMENT) {
					String localName = m_Reader.GetLocalName();
					if (stack.IsEmpty() && localName.Equals(element)) {
						m_Context.Push(element);
						return true;
					} else {
						stack.Push(localName);
					}
				} else if (eventType == XMLStreamConstants.END_ELEMENT) {
					// An end tag with an empty local stack belongs to the parent, so it is put
					// back and the parent can still be left.
					if (stack.IsEmpty()) {
                        Putback();
						return false;
					} else {
						String localName = m_Reader.GetLocalName();
						if (!localName.Equals(stack.Pop())) {
                                throw new RuntimeException("Mismatch elements");
						}
					}
				}
			}
		}
		
		public virtual void LeaveElement() 
		{
			Stack stack = new Stack();
			// Start tags of any remaining nested elements are pushed so their end tags can be
			// matched before the parent's own end tag is accepted.
			string parent = (string) m_Context.Pop();
			while (true) {
				int eventType = Next();
				if (eventType == XMLStreamConstants.END_DOCUMENT) {
					throw new RuntimeException(parent + " not closed");
				} else if (eventType == XMLStreamConstants.START_ELEMENT) {
					String localName = m_Reader.GetLocalName();
					stack.Push(localName);
				} else if (eventType == XMLStreamConstants.END_ELEMENT) {
					String localName = m_Reader.GetLocalName();
					if (stack.IsEmpty() && localName.Equals(parent))
					{
						return;
					}
					if (!localName.Equals(stack.Pop()))
					{
						throw new RuntimeException("Mismatched elements");
					}
				}
			}
		}
		
		/// <summary>
		/// Text inside nested elements is included, and only CHARACTERS events are appended. For
		/// example, after EnterElement("v") on &lt;v&gt;ab&lt;x&gt;c&lt;/x&gt;d&lt;/v&gt;, the
		/// result is "abcd". The closing v tag is put back for LeaveElement to consume.
		/// </summary>
		public virtual String GetString()
		{
			Stack stack = new Stack();
			StringBuffer sb = new StringBuffer();
			while (true)
			{
				int eventType = Next();
				if (eventType == XMLStreamConstants.END_DOCUMENT)
				{
					Putback();
					return sb.ToString();
				}
				else if (eventType == XMLStreamConstants.START_ELEMENT)
				{
					stack.Push(m_Reader.GetLocalName());
				}
				else if (eventType == XMLStreamConstants.END_ELEMENT)
				{
					if (stack.IsEmpty())
					{
						Putback();
						return sb.ToString();
					}
					else
					{
						if (!m_Reader.GetLocalName()
								.Equals(stack.Pop()))
						{
							throw new RuntimeException("Mismatched element");
						}
					}
				}
				if (eventType == XMLStreamConstants.CHARACTERS)
				{
					sb.Append(m_Reader.GetText());
				}
			}
		}
    }
}
