/*
 * Writes XML straight to a wrapped Writer as text. Each method emits its markup at once and
 * returns the same writer, so calls can chain. No nesting is tracked, so every OpenElement needs a
 * matching CloseElement from the caller. Data and attribute values go through
 * XMLUtilities.EscapeXML, while element names, attribute names, processing-instruction data and
 * CDATA content are written as given.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
namespace Oracle.Determinations.Util.Xml
{
	public class XMLWriterWriter : XMLWriter
	{
		/// <summary>
		/// Platform line separator, written only after processing instructions.
		/// </summary>
		private static readonly string NEWLINE = JavaSystem.GetProperty("line.separator");

		private readonly Writer writer;
		
		
		public XMLWriterWriter(Writer writer)
		{
			this.writer = writer;
		}
		
		/// <summary>
		/// Does nothing; this writer never writes prefixes.
		/// </summary>
		public virtual void  SetCurrentPrefix(string currentPrefix)
		{
		}
		
		public virtual XMLWriter WriteElement(string elementName, string data)
		{
			// Null or empty data yields a self-closing tag such as <name/>.
			bool noData = data == null || data.Length == 0;
			writer.Write('<');
			writer.Write(elementName);
			if (noData)
			{
				writer.Write("/>");
			}
			else
			{
				writer.Write('>');
				writer.Write(XMLUtilities.EscapeXML(data));
				writer.Write("</");
				writer.Write(elementName);
				writer.Write('>');
			}
			return this;
		}
		
		public virtual XMLWriter WriteElement(string elementName, string[] attributes, string[] values, string data)
		{
			bool noData = data == null || data.Length == 0;
			writer.Write('<');
			writer.Write(elementName);
			
			// Attributes are written only when both arrays are given, pairing names and values by
			// position. The values array needs at least as many entries as the attributes array.
			if (attributes != null && values != null)
			{
				for (int i = 0; i < attributes.Length; i++)
				{
					writer.Write(' ');
					writer.Write(attributes[i]);
					writer.Write("=\"");
					writer.Write(XMLUtilities.EscapeXML(values[i]));
					writer.Write('"');
				}
			}
			
			if (noData)
			{
				writer.Write("/>");
			}
			else
			{
				writer.Write('>');
				writer.Write(XMLUtilities.EscapeXML(data));
				writer.Write("</");
				writer.Write(elementName);
				writer.Write('>');
			}
			return this;
		}
		
		public virtual XMLWriter OpenElement(string elementName)
		{
			writer.Write('<');
			writer.Write(elementName);
			writer.Write('>');
			return this;
		}
		
		public virtual XMLWriter OpenElement(string elementName, string[] attributes, string[] values)
		{
			writer.Write('<');
			writer.Write(elementName);
		
			if (attributes != null && values != null)
			{
				for (int i = 0; i < attributes.Length; i++)
				{
					writer.Write(' ');
					writer.Write(attributes[i]);
					writer.Write("=\"");
					writer.Write(XMLUtilities.EscapeXML(values[i]));
					writer.Write('"');
				}
			}
			writer.Write('>');
			return this;
		}
		
		public virtual XMLWriter CloseElement(string elementName)
		{
			writer.Write("</");
			writer.Write(elementName);
			writer.Write('>');
			return this;
		}
		
		public virtual XMLWriter WriteProcessingInstruction(string target, string data)
		{
			writer.Write("<?");
			writer.Write(target);
			if (data != null)
			{
				writer.Write(' ');
				writer.Write(data);
			}
			writer.Write(" ?>");
			writer.Write(NEWLINE);
			return this;
		}
		
		public virtual XMLWriter WriteProlog()
		{
			// Writes <?xml version="1.0" ?> followed by the line separator.
			return WriteProcessingInstruction("xml", "version=\"1.0\"");
		}
		
		public virtual XMLWriter WriteString(string s)
		{
			writer.Write(XMLUtilities.EscapeXML(s));
			return this;
		}
		
		/// <summary>
		/// Content is not escaped, so it must not contain the CDATA end marker.
		/// </summary>
		public virtual XMLWriter WriteCData(string s)
		{
			writer.Write("<![CDATA[");
			writer.Write(s);
			writer.Write("]]>");
			return this;
		}
	}
}
