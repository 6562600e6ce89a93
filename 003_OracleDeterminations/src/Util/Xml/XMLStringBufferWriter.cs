using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Util.Xml
{
    /// <summary>
    /// An XMLWriter that simply buffers text in a <code>StringBuffer</code>.  This could be used and sent over a
    /// <code>Writer</code> once all XML has been written.  The lifecycle is as follows:
    /// <ol>
    /// <li>create the class with an instance of a StringBuffer for this class to write to</li>
    /// <li>set the current prefix, which is prepended to all elements</li>
    /// <li>call writing methods as needed</li>
    /// </ol>
    /// Finally, the functions designed to write formatted output, CloseElement and OpenElement, provide
    /// pretty formatting by indenting elements nested one-level deeper than its parent.
    /// </summary>
    public class XMLStringBufferWriter : XMLWriter
    {
        /// <summary>
        /// The platform line separator, so formatted output varies between systems.
        /// </summary>
        private static readonly string NEWLINE = JavaSystem.GetProperty("line.separator");

        private StringBuffer xmlBuffer;
        private string currentprefix;
        private const string INDENT  =  "  ";
        private bool formatted;
        /// <summary>
        /// Counts open elements; OpenElement raises it and CloseElement lowers it, so calls must be
        /// paired for indentation to stay correct.
        /// </summary>
        private int currentDepth = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="buffer">the buffer to write to</param>
        public XMLStringBufferWriter(StringBuffer buffer) : this(buffer, false)
        {
        }

        /// <summary>
        /// When formatted is false no indentation or newlines are written, except after processing
        /// instructions, which always end with a newline.
        /// </summary>
        public XMLStringBufferWriter(StringBuffer buffer, bool formatted)
        {
            this.xmlBuffer = buffer;
            this.formatted = formatted;
        }

        /// <summary>
        /// Set the current prefix.  All calls to writing methods will prepend this value to all tags when they are
        /// printed.
        /// </summary>
        /// <param name="currentPrefix">the string to use as a prefix, without the delimiting colon</param>
        public virtual void SetCurrentPrefix(string currentPrefix)
        {
            this.currentprefix = currentPrefix;
        }

        /// <summary>
        /// Each nesting level adds two spaces.
        /// </summary>
        private void WriteIndent()
        {
            for (int Depth = 0; Depth < currentDepth; Depth++)
            {
                xmlBuffer.Append(INDENT);
            }
        }

        /// <summary>
        /// Null or empty data produces a self-closing tag, so a reader cannot tell an empty string
        /// from a missing value.
        /// </summary>
        public virtual XMLWriter WriteElement(string elementName, string data)
        {
            if (formatted)
            {
                WriteIndent();
            }
            bool noData = data == null || data.Length == 0;

            xmlBuffer.Append('<');
            if (currentprefix != null)
            {
                // The same prefix is written on the start and end tag; changing it between
                // OpenElement and CloseElement produces mismatched tags.
                xmlBuffer.Append(currentprefix).Append(':');
            }

            xmlBuffer.Append(elementName);

            if (noData)
            {
                xmlBuffer.Append("/>");
            }
            else
            {
                // Only the data is escaped; element names, prefixes and attribute names are
                // written as given.
                xmlBuffer.Append('>').Append(XMLUtilities.EscapeXML(data));

                xmlBuffer.Append("</");
                if (currentprefix != null)
                {
                    xmlBuffer.Append(currentprefix).Append(':');
                }

                xmlBuffer.Append(elementName).Append('>');
            }

            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            return this;
        }

        /// <summary>
        /// Write a single element.  If data is null or empty, the element will be written as an empty XML tag.
        /// </summary>
        /// <param name="elementName">the element name</param>
        /// <param name="attributes">the attributes to write</param>
        /// <param name="values">the corresponding attribute values</param>
        /// <param name="data">the data to go between the element's start and end tags</param>
        /// <returns>this writer</returns>
        public virtual XMLWriter WriteElement(string elementName, string[] attributes, string[] values, string data)
        {
            if (formatted)
            {
                WriteIndent();
            }
            bool noData = data == null || data.Length == 0;

            xmlBuffer.Append('<');
            if (currentprefix != null)
            {
                xmlBuffer.Append(currentprefix).Append(':');
            }

            xmlBuffer.Append(elementName);
            // Attributes are written only when both arrays are given; values must be at least as
            // long as attributes, or indexing fails.
            if (attributes != null && values != null)
            {
                for (int n = 0; n < attributes.Length; n++)
                {
                    // Values are escaped and wrapped in double quotes, which is why EscapeXML
                    // escapes the double quote.
                    xmlBuffer.Append(' ').Append(attributes[n]).Append("=\"").Append(XMLUtilities.EscapeXML(values[n])).Append('"');
                }
            }
            if (noData)
            {
                xmlBuffer.Append("/>");
            }
            else
            {
                xmlBuffer.Append('>').Append(XMLUtilities.EscapeXML(data)).Append("</");
                if (currentprefix != null)
                {
                    xmlBuffer.Append(currentprefix).Append(':');
                }

                xmlBuffer.Append(elementName).Append('>');
            }

            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            return this;
        }

        public virtual XMLWriter OpenElement(string elementName)
        {
            if (formatted)
            {
                WriteIndent();
            }
            xmlBuffer.Append('<');
            if (currentprefix != null)
            {
                xmlBuffer.Append(currentprefix).Append(':');
            }

            xmlBuffer.Append(elementName).Append('>');

            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            // The depth rises after the start tag is written, so children indent one level deeper
            // than their parent.
            currentDepth++;
            return this;
        }

        public virtual XMLWriter OpenElement(string elementName, String[] attributes, String[] values)
        {
            if (formatted)
            {
                WriteIndent();
            }
            xmlBuffer.Append('<');
            if (currentprefix != null)
            {
                xmlBuffer.Append(currentprefix).Append(':');
            }
            xmlBuffer.Append(elementName);
            if (attributes != null && values != null)
            {
                for (int n = 0; n < attributes.Length; n++)
                {
                    xmlBuffer.Append(' ').Append(attributes[n]).Append("=\"");
                    xmlBuffer.Append(XMLUtilities.EscapeXML(values[n])).Append('"');
                }
            }
            xmlBuffer.Append('>');

            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            currentDepth++;
            return this;
        }

        public virtual XMLWriter CloseElement(string elementName)
        {
            // The depth falls before indenting, so the end tag lines up with its start tag.
            currentDepth--;
            if (formatted)
            {
                WriteIndent();
            }
            xmlBuffer.Append("</");
            if (currentprefix != null)
            {
                xmlBuffer.Append(currentprefix).Append(':');
            }

            xmlBuffer.Append(elementName).Append('>');

            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            return this;
        }

        public virtual XMLWriter WriteProcessingInstruction(string target, string data)
        {
            // Processing instructions are never indented and always end in a newline, whatever the
            // formatted setting.
            xmlBuffer.Append("<?").Append(target);
            if (data != null)
            {
                xmlBuffer.Append(' ').Append(data);
            }

            xmlBuffer.Append(" ?>").Append(NEWLINE);
            return this;
        }

        public virtual XMLWriter WriteProlog()
        {
            return WriteProcessingInstruction("xml", "version=\"1.0\"");
        }

        public virtual XMLWriter WriteString(string s)
        {
            if (formatted)
            {
                WriteIndent();
            }
            xmlBuffer.Append(XMLUtilities.EscapeXML(s));
            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            return this;
        }

        public virtual XMLWriter WriteCData(string s)
        {
            if (formatted)
            {
                WriteIndent();
            }
            // Content is written raw; text holding the CDATA terminator would end the section
            // early.
            xmlBuffer.Append("<![CDATA[");
            xmlBuffer.Append(s);
            xmlBuffer.Append("]]>");
            if (formatted)
            {
                xmlBuffer.Append(NEWLINE);
            }
            return this;
        }
    }
}
