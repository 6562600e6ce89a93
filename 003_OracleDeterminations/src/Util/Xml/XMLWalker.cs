namespace Oracle.Determinations.Util.Xml
{
	using Oracle.Determinations.Engine.Util;
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;
	using Oracle.Determinations.Masqueradex.Xml.Stream;


	/// <summary>
	/// This class provides a thin layer over XMLReaders to make navigating
	/// a validated XML file easier.
	/// 
	/// This class accepts a (possibly) validated XML file and provides navigation
	/// methods to access the elements and values within that XML file.
	/// 
	/// </summary>
	public sealed class XMLWalker
	{
		/// <summary>
		/// Construct an XMLWalker from an input stream.
		/// </summary>
		/// <param name="stream"> </param>
		public XMLWalker(InputStream stream)
		{
			XMLInputFactory factory = XMLInputFactory.NewInstance();
			// External entities are turned off so parsing never loads outside content named in the
			// document.
			factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Boolean.FALSE);
			m_Reader = factory.CreateXMLStreamReader(stream);
		}

		/// <summary>
		/// Construct an XMLWalker from a reader.
		/// </summary>
		/// <param name="reader"> </param>
		public XMLWalker(Reader reader)
		{
			XMLInputFactory factory = XMLInputFactory.NewInstance();
			factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Boolean.FALSE);
			m_Reader = factory.CreateXMLStreamReader(reader);
		}

		/// <summary>
		/// Make an XMLWalker by parsing a string.
		/// </summary>
		/// <param name="xml"> the string to parse. </param>
		/// <returns> an XMLWalker. </returns>
		public static XMLWalker Parse(string xml)
		{
			return new XMLWalker(new StringReader(xml));
		}

		/// <returns> the next event from the XMLReader </returns>
		private int Next()
		{
			// After Putback the same event is returned once more without advancing the reader.
			if (m_PutBack)
			{
				m_PutBack = false;
				return m_CurrentEvent;
			}

			m_CurrentEvent = m_Reader.Next();
			return m_CurrentEvent;
		}

		/// <summary>
		/// Impose backspace semantics on the reader.
		/// 
		/// Since XMLStreamReaders are forward-only, there are times that we
		/// to check the next instruction and then backup so the code can evoke an
		/// action on that instruction.
		/// 
		/// This instruction makes the next call to Next() return the current tag.
		/// </summary>
		private void Putback()
		{
			m_PutBack = true;
		}

		/// <summary>
		/// Return the value of an attribute in the last element, or the default
		/// value if the attribute is not present.
		/// </summary>
		/// <param name="attributeName"> the name of the attribute to look for </param>
		/// <returns> the value of the attribute. </returns>
		public string GetAttribute(string attributeName, string defaultValue)
		{
			// Attributes are matched by local name only, so a namespace prefix is ignored.
			for (int i = 0; i < m_Reader.GetAttributeCount(); ++i)
			{
				if (attributeName.Equals(m_Reader.GetAttributeLocalName(i)))
				{
					return m_Reader.GetAttributeValue(i);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Return the value of an attribute in the last element. Throw an exception
		/// if the attribute is not present.
		/// </summary>
		/// <param name="attributeName"> the name of the attribute to look for </param>
		/// <returns> the value of the attribute. </returns>
		public string GetAttribute(string attributeName)
		{
			string attribute = GetAttribute(attributeName, null);

			if (attribute == null)
			{
				throw new RuntimeException("expected attribute " + attributeName + " missing");
			}

			return attribute;
		}

		/// <summary>
		/// Enter the next element.
		/// </summary>
		/// <returns> the name of the entered element, or null, if no element was entered. </returns>
		public string EnterElement()
		{
			while (true)
			{
				int ev = Next();
				// At an end tag or end of document nothing is consumed; the event is put back for
				// LeaveElement or the caller.
				if (ev == XMLStreamConstants.END_DOCUMENT || ev == XMLStreamConstants.END_ELEMENT)
				{
					Putback();
					return null;
				}

				if (ev == XMLStreamConstants.START_ELEMENT)
				{
					string name = m_Reader.GetLocalName();
					// Each entered name is pushed so LeaveElement can check the matching close
					// tag.
					m_Context.Push(name);
					return name;
				}
			}
		}

		/// <summary>
		/// Enter a specific element. Will enter the next element if it is the given element.
		/// </summary>
		/// <param name="element"> </param>
		/// <returns> true if the element was entered, false otherwise. </returns>
		public bool EnterElement(string element)
		{
			while (true)
			{
				int ev = Next();
				// Unlike the no-argument form, end of document here is an error.
				if (ev == XMLStreamConstants.END_DOCUMENT)
				{
					throw new RuntimeException("Unexpected end of document");
				}

				if (ev == XMLStreamConstants.START_ELEMENT)
				{
					if (m_Reader.GetLocalName().Equals(element))
					{
						m_Context.Push(element);
						return true;
					}
					else
					{
						// A different element is put back so a later EnterElement call can enter
						// it.
						Putback();
						return false;
					}
				}
				if (ev == XMLStreamConstants.END_ELEMENT)
				{
					Putback();
					return false;
				}
			}
		}

		/// <summary>
		/// Enter a specific element, throwing an exception instead of returning false.
		/// </summary>
		/// <param name="element"> </param>
		public void EnterRequiredElement(string element)
		{
			while (true)
			{
				int ev = Next();
				if (ev == XMLStreamConstants.END_DOCUMENT)
				{
					throw new RuntimeException("Expected " + element);
				}

				if (ev == XMLStreamConstants.START_ELEMENT)
				{
					if (m_Reader.GetLocalName().Equals(element))
					{
						m_Context.Push(element);
						return;
					}
					else
					{
						// Here a wrong element or a parent close is an error, not a false result.
						throw new RuntimeException("Expected '" + element + "'");
					}
				}
				if (ev == XMLStreamConstants.END_ELEMENT)
				{
					throw new RuntimeException("Expected '" + element + "'");
				}
			}
		}

		/// <summary>
		/// Leave the current element we're in.
		/// </summary>
		public void LeaveElement()
		{
			// Pops first, so the context shrinks even if the close check then throws.
			string entered = (string) m_Context.Pop();
			while (true)
			{
				int ev = Next();
				if (ev == XMLStreamConstants.END_DOCUMENT)
				{
					throw new RuntimeException("Element '" + entered + "' not closed");
				}

				// Any unread child element is an error; children must be entered and left before
				// leaving their parent.
				if (ev == XMLStreamConstants.START_ELEMENT)
				{
					throw new RuntimeException("unexpected element '" + m_Reader.GetLocalName() + "'");
				}
				if (ev == XMLStreamConstants.END_ELEMENT)
				{
					break;
				}
			}

			// The reader is on the end tag, so its local name is the closing element's name.
			string closing = m_Reader.GetLocalName();
			if (closing.Equals(entered))
			{
				return;
			}
			else
			{
				throw new RuntimeException("Mismatched elements");
			}
		}

		/// <summary>
		/// Get the contents and all nested elements of the current element
		/// as a string.
		/// 
		/// The XML reader must be at the start of the element.
		/// </summary>
		/// <returns> the contents of the element. </returns>
		public string GetString()
		{
			// Tracks nested elements so their end tags are consumed here and not taken as the
			// current element's end.
			HaleyStack elements = new HaleyStack();
			StringBuffer buffer = new StringBuffer();
			while (true)
			{
				int ev = Next();
				if (ev == XMLStreamConstants.END_DOCUMENT)
				{
					Putback();
					return buffer.ToString();
				}
				else if (ev == XMLStreamConstants.START_ELEMENT)
				{
					elements.Push(m_Reader.GetLocalName());
				}
				else if (ev == XMLStreamConstants.END_ELEMENT)
				{
					if (elements.IsEmpty())
					{
						// The current element's own end tag is put back so LeaveElement can
						// consume and check it.
						Putback();
						return buffer.ToString();
					}
					if (!m_Reader.GetLocalName().Equals(elements.Pop()))
					{
						throw new RuntimeException("Mismatched element");
					}
				}

				// Only character events are kept; nested tags do not appear in the result, only
				// their text.
				if (ev == XMLStreamConstants.CHARACTERS)
				{
					buffer.Append(m_Reader.GetText());
				}
			}
		}

		private bool m_PutBack;
		private int m_CurrentEvent;
		private readonly XMLStreamReader m_Reader;
		/// <summary>
		/// Stack of entered element names, innermost on top.
		/// </summary>
		private readonly HaleyStack m_Context = new HaleyStack();
	}

}
