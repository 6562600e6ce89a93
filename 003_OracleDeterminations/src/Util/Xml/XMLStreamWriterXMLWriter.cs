/*
 * Adapts an XMLStreamWriter to the XMLWriter interface by forwarding each call. Every method wraps
 * XMLStreamException in a RuntimeException and returns this, so calls can be chained.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Determinations.Util.Xml
{
	public class XMLStreamWriterXMLWriter:XMLWriter
	{
		private XMLStreamWriter writer;
		
		public XMLStreamWriterXMLWriter(XMLStreamWriter writer)
		{
			this.writer = writer;
		}
		
		/// <summary>
		/// The element name is not passed on; the stream writer closes whichever element is open,
		/// so calls must nest in order.
		/// </summary>
		public virtual XMLWriter CloseElement(System.String elementName)
		{
			try
			{
				writer.WriteEndElement();
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		/// <summary>
		/// attributes and values are parallel arrays: name i is written with values[i], so values
		/// must be at least as long as attributes.
		/// </summary>
		public virtual XMLWriter OpenElement(System.String elementName, System.String[] attributes, System.String[] values)
		{
			try
			{
				writer.WriteStartElement(elementName);
				for (int i = 0; i < attributes.Length; i++)
				{
					writer.WriteAttribute(attributes[i], values[i]);
				}
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		public virtual XMLWriter OpenElement(System.String elementName)
		{
			try
			{
				writer.WriteStartElement(elementName);
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		/// <summary>
		/// Does nothing; this writer does not track prefixes.
		/// </summary>
		public virtual void SetCurrentPrefix(System.String currentPrefix)
		{
		}
		
		public virtual XMLWriter WriteCData(System.String data)
		{
			try
			{
				writer.WriteCData(data);
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		/// <summary>
		/// Null or empty data produces a self-closing empty element rather than a pair of start and
		/// end tags.
		/// </summary>
		public virtual XMLWriter WriteElement(System.String elementName, System.String data)
		{
			try
			{
				if (data != null && data.Length > 0)
				{
					writer.WriteStartElement(elementName);
					writer.WriteCharacters(data);
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteEmptyElement(elementName);
				}
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		/// <summary>
		/// Unlike the two-argument form, this always writes both start and end tags, leaving out
		/// only the text when data is null or empty.
		/// </summary>
		public virtual XMLWriter WriteElement(System.String elementName, System.String[] attributes, System.String[] values, System.String data)
		{
			try
			{
				writer.WriteStartElement(elementName);
				for (int i = 0; i < attributes.Length; i++)
				{
					writer.WriteAttribute(attributes[i], values[i]);
				}
				if (data != null && data.Length > 0)
				{
					writer.WriteCharacters(data);
				}
				writer.WriteEndElement();
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		public virtual XMLWriter WriteProcessingInstruction(System.String target, System.String data)
		{
			try
			{
				writer.WriteProcessingInstruction(target, data);
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		/// <summary>
		/// Writes the XML declaration, so it belongs before the first element.
		/// </summary>
		public virtual XMLWriter WriteProlog()
		{
			try
			{
				writer.WriteStartDocument();
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
		
		public virtual XMLWriter WriteString(System.String data)
		{
			try
			{
				writer.WriteCharacters(data);
				return this;
			}
			catch (XMLStreamException e)
			{
				throw new RuntimeException(e);
			}
		}
	}
}
