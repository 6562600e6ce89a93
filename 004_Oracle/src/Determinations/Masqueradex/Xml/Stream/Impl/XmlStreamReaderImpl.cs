using System;
using System.IO;
using System.Text;
using System.Xml;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// This pull reader returns StAX-style event codes over XmlReader. currentNodeType can differ
    /// from reader.NodeType. An empty element such as &lt;a/&gt; is reported first as a start
    /// event, then as an end event made up without moving the reader. init marks that the first
    /// Next has not run yet.
    /// </summary>
    class XmlStreamReaderImpl : XMLStreamReader
    {
        private XmlReader reader;
        private bool init;
        private XmlNodeType currentNodeType;

        internal XmlStreamReaderImpl(TextReader textReader, XmlReaderSettings settings)
        {
            reader = XmlReader.Create(textReader, settings);
            // Before the first Read, NodeType is None, so GetEventType reports START_DOCUMENT
            // until Next is called.
            currentNodeType = reader.NodeType;
            init = true;
        }

        public XmlStreamReaderImpl(XmlReader reader)
        {
            this.reader = reader;
            currentNodeType = reader.NodeType;
            init = true;
        }

        public XmlStreamReaderImpl(InputStream stream, XmlReaderSettings settings)
        {
            reader = XmlReader.Create(stream.Stream, settings);
            currentNodeType = reader.NodeType;
            init = true;
        }

        public XmlStreamReaderImpl(InputStream stream, Encoding encoding, XmlReaderSettings settings)
        {
            this.reader = XmlReader.Create(new StreamReader(stream.Stream, encoding), settings);
            currentNodeType = reader.NodeType;
            init = true;
        }

        public int Next()
        {
            if (init)
            {
                init = false;
                // IsStartElement calls MoveToContent, which skips the declaration, comments,
                // processing instructions, doctype and whitespace. The first Next therefore lands
                // on the root start tag, and Next never returns a START_DOCUMENT or DTD event.
                while (!reader.IsStartElement())
                {
                    reader.Read();
                }
                currentNodeType = reader.NodeType;
            }
            else if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement && currentNodeType == XmlNodeType.Element)
            {
                // This is the second visit to an empty element. Its end is reported without
                // reading, so <a/> yields START_ELEMENT then END_ELEMENT, just like <a></a>. The
                // following call takes the else branch, because currentNodeType is no longer
                // Element.
                currentNodeType = XmlNodeType.EndElement;
            }
            else
            {
                reader.Read();
                currentNodeType = reader.NodeType;
            }
            return GetEventType();
        }

        public String GetElementText()
        {
            // ReadString consumes the text and leaves the reader on the end tag, so the state is
            // set to END_ELEMENT to match. Clearing init stops a later Next from searching for a
            // start tag again.
            String text = reader.ReadString();
            currentNodeType = XmlNodeType.EndElement;
            init = false;
            return text;
        }

        public int NextTag()
        {

            // Text, CDATA, whitespace and processing instructions are skipped whatever their
            // content, so non-blank text between tags is dropped, not reported.
            int eventType = Next();
            while (eventType == XMLStreamConstants.CHARACTERS
                    || eventType == XMLStreamConstants.CDATA
                    || eventType == XMLStreamConstants.SPACE || eventType == XMLStreamConstants.SPACE
                    || eventType == XMLStreamConstants.PROCESSING_INSTRUCTION
                    || eventType == XMLStreamConstants.COMMENT)
            {
                // skipping
                eventType = Next();
            }
            // Any other event, including END_DOCUMENT, fails here.
            if (eventType != XMLStreamConstants.START_ELEMENT && eventType != XMLStreamConstants.END_ELEMENT)
            {
                throw new XMLStreamException("expected start or end tag");
            }
            return eventType;
        }

        public bool HasNext()
        {
            // An end event still owed for an empty element counts as remaining, even when the
            // reader itself can read no further.
            if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement && currentNodeType == XmlNodeType.Element)
            {
                return true;
            }
            return !reader.EOF;
        }


        public void Close()
        {
            reader.Close();
        }

        public String GetNamespaceURI(String prefix)
        {
            return reader.LookupNamespace(prefix);
        }

        public bool IsStartElement()
        {
            return currentNodeType == XmlNodeType.Element;
        }

        public bool IsEndElement()
        {
            return currentNodeType == XmlNodeType.EndElement;
        }

        public bool IsCharacters()
        {
            return currentNodeType == XmlNodeType.Text;
        }

        public bool IsWhiteSpace()
        {
            return currentNodeType == XmlNodeType.Whitespace;
        }

        public String GetAttributeValue(String namespaceURI, String localName)
        {
            // XmlReader takes the local name first and the namespace second, the reverse of this
            // method's parameters.
            return reader.GetAttribute(localName, namespaceURI);
        }

        public int GetAttributeCount()
        {
            return reader.AttributeCount;
        }

        public QName GetAttributeName(int index)
        {
            if (currentNodeType != XmlNodeType.Element)
            {
                throw new Exception("An attribute namespace can only be determined when the current nodeis the start element containing the attribute.");
            }
            
            // MoveToAttribute puts the reader on the attribute, and MoveToElement must follow so
            // that later calls see the element again. An index out of range throws
            // ArgumentOutOfRangeException.
            reader.MoveToAttribute(index);
            QName qname = new QName(reader.NamespaceURI, reader.LocalName, reader.Prefix);
            reader.MoveToElement();
            return qname;
        }

        public String GetAttributeNamespace(int index)
        {
            // Calling IsStartElement runs MoveToContent, which can move the reader forward when it
            // is not positioned on content.
            if (!reader.IsStartElement())
            {
                throw new Exception("An attribute namespace can only be determined when the current nodeis the start element containing the attribute.");
            }
            
            reader.MoveToAttribute(index);
            String ns = reader.NamespaceURI;
            reader.MoveToElement();
            return ns;
        }

        public String GetAttributeLocalName(int index)
        {
            if (!reader.IsStartElement())
            {
                throw new Exception("An attribute local name can only be determined when the current nodeis the start element containing the attribute.");
            }
            reader.MoveToAttribute(index);
            String lname = reader.LocalName;
            reader.MoveToElement();
            return lname;
        }

        public String GetAttributePrefix(int index)
        {
            if (!reader.IsStartElement())
            {
                throw new Exception("An attribute namespace can only be determined when the current nodeis the start element containing the attribute.");
            }
            reader.MoveToAttribute(index);
            String prefix = reader.Prefix;
            reader.MoveToElement();
            return prefix;
        }

        public String GetAttributeValue(int index)
        {
            return reader.GetAttribute(index);
        }

        public bool IsAttributeSpecified(int index)
        {
            return reader.AttributeCount <= index;
        }

        public int GetEventType()
        {
            // Both tests are needed, because None also occurs before the first Read, and there it
            // maps to START_DOCUMENT.
            if ((currentNodeType == XmlNodeType.None) && reader.EOF)
            {
                return XMLStreamConstants.END_DOCUMENT;
            }
            return GetXMLStreamConstant(currentNodeType);

        }

        public String GetText()
        {
            // This is the value of the reader's current node. It is an empty string, not null, for
            // nodes without a value, such as elements.
            return reader.Value;
        }

        public char[] GetTextCharacters()
        {
            return reader.Value.ToCharArray();
        }

        public int GetTextLength()
        {
            return reader.Value.Length;
        }

        public bool HasText()
        {
            return reader.HasValue;
        }

        public QName GetName()
        {
            return new QName(reader.NamespaceURI, reader.LocalName, reader.Prefix);
        }

        public String GetLocalName()
        {
            return reader.LocalName;
        }

        public bool HasName()
        {
            return reader.LocalName == null;
        }

        public String GetNamespaceURI()
        {
            return reader.NamespaceURI;
        }

        public String GetPrefix()
        {
            return reader.Prefix;
        }

        /// <summary>
        /// Maps XmlNodeType to StAX event codes. Every type not listed, such as Comment,
        /// SignificantWhitespace or XmlDeclaration, gives 0.
        /// </summary>
        private static int GetXMLStreamConstant(XmlNodeType xmlReaderNodeType)
        {
            int xmlStreamReaderConstant = XMLStreamConstants.START_ELEMENT;

            if (xmlReaderNodeType == XmlNodeType.Element)
                xmlStreamReaderConstant = XMLStreamConstants.START_ELEMENT;
            else if (xmlReaderNodeType == XmlNodeType.EndElement)
                xmlStreamReaderConstant = XMLStreamConstants.END_ELEMENT;
            else if (xmlReaderNodeType == XmlNodeType.ProcessingInstruction)
                xmlStreamReaderConstant = XMLStreamConstants.PROCESSING_INSTRUCTION;
            else if (xmlReaderNodeType == XmlNodeType.Text)
                xmlStreamReaderConstant = XMLStreamConstants.CHARACTERS;
            else if (xmlReaderNodeType == XmlNodeType.Whitespace)
                xmlStreamReaderConstant = XMLStreamConstants.SPACE;
            else if (xmlReaderNodeType == XmlNodeType.Document)
                xmlStreamReaderConstant = XMLStreamConstants.START_DOCUMENT;
            else if (xmlReaderNodeType == XmlNodeType.EntityReference)
                xmlStreamReaderConstant = XMLStreamConstants.ENTITY_REFERENCE;
            else if (xmlReaderNodeType == XmlNodeType.Attribute)
                xmlStreamReaderConstant = XMLStreamConstants.ATTRIBUTE;
            else if (xmlReaderNodeType == XmlNodeType.DocumentType)
                xmlStreamReaderConstant = XMLStreamConstants.DTD;
            else if (xmlReaderNodeType == XmlNodeType.CDATA)
                xmlStreamReaderConstant = XMLStreamConstants.CDATA;
            else if (xmlReaderNodeType == XmlNodeType.Notation)
                xmlStreamReaderConstant = XMLStreamConstants.NOTATION_DECLARATION;
            else if (xmlReaderNodeType == XmlNodeType.Entity)
                xmlStreamReaderConstant = XMLStreamConstants.ENTITY_DECLARATION;
            else if (xmlReaderNodeType == XmlNodeType.None)
                xmlStreamReaderConstant = XMLStreamConstants.START_DOCUMENT;
            else
                xmlStreamReaderConstant = 0;
            return xmlStreamReaderConstant;
        }

    }
}
