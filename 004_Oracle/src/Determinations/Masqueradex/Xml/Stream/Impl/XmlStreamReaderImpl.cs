/*
 * Presents an XmlReader as a pull cursor that reports StAX event codes, tracking the reported
 * event in currentNodeType apart from the reader's own node. The two are kept apart because
 * XmlReader shows an empty element such as <a/> as one node, while the cursor must report a start
 * and then an end; Next reports that end without reading, and HasNext counts it as pending. The
 * first Next reads the XML declaration, if any, into fields and jumps to the root element; the
 * declaration getters can trigger the same read earlier. Helpers that move the shared reader onto
 * an attribute move it back to the element before returning.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    class XmlStreamReaderImpl : XMLStreamReader
    {
        /// <summary>
        /// The single cursor shared by all members; a method that moves it onto an attribute must
        /// move it back, or Next and the name getters would act on the attribute.
        /// </summary>
        private XmlReader reader;
        /// <summary>
        /// Set by every constructor and cleared by the first Next or by GetElementText; while set,
        /// Next does the one-time move to the root element.
        /// </summary>
        private bool init;
        /// <summary>
        /// The node type reported as the current event; it can differ from reader.NodeType, e.g.
        /// EndElement while the reader still sits on an empty element whose start was already
        /// reported.
        /// </summary>
        private XmlNodeType currentNodeType;

        /// <summary>
        /// Values of the XML declaration, read by ReadDeclaration; null when there is none.
        /// </summary>
        private String declaredVersion;
        private String declaredEncoding;
        private String declaredStandalone;

        /// <summary>
        /// On a new reader NodeType is None and EOF is false, so until the first Next, GetEventType
        /// reports START_DOCUMENT.
        /// </summary>
        internal XmlStreamReaderImpl(TextReader textReader, XmlReaderSettings settings)
        {
            reader = XmlReader.Create(textReader, settings);
            currentNodeType = reader.NodeType;
            init = true;
        }

        /// <summary>
        /// The given reader may already be positioned; the first Next still calls ReadDeclaration,
        /// which reads only while the reader is in its initial state, and then stops at the nearest
        /// start element.
        /// </summary>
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

        /// <summary>
        /// Trace for &lt;r&gt;&lt;a/&gt;&lt;/r&gt;: the first call lands on r (START_ELEMENT), the
        /// second reads a (START_ELEMENT), the third sees the empty a already reported and gives
        /// END_ELEMENT without reading, the fourth reads the end of r, and the fifth reads past the
        /// end, leaving NodeType None with EOF set, which gives END_DOCUMENT.
        /// </summary>
        public int Next()
        {
            if (init)
            {
                init = false;
                ReadDeclaration();
                // IsStartElement moves past non-content nodes such as comments, whitespace and
                // processing instructions, so none of them is reported before the root element.
                while (!reader.IsStartElement())
                {
                    reader.Read();
                }
                currentNodeType = reader.NodeType;
            }
            else if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement && currentNodeType == XmlNodeType.Element)
            {
                // The reader stays on the empty element; because currentNodeType is now
                // EndElement, the next call falls to the Read branch.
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
            // ReadString gathers the element's text content; the reported event then becomes
            // END_ELEMENT, so Next does not give an empty element a second end, and clearing init
            // keeps a later Next from redoing the move to the root.
            String text = reader.ReadString();
            currentNodeType = XmlNodeType.EndElement;
            init = false;
            return text;
        }

        public int NextTag()
        {

            // Every text-like event is skipped, non-blank text included, so from the start of a in
            // <a>x<b/></a> this returns b's START_ELEMENT; END_DOCUMENT or any other code throws.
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
            if (eventType != XMLStreamConstants.START_ELEMENT && eventType != XMLStreamConstants.END_ELEMENT)
            {
                throw new XMLStreamException("expected start or end tag");
            }
            return eventType;
        }

        public bool HasNext()
        {
            // A pending synthetic end of an empty element counts as a next event; otherwise the
            // answer is true until the reader reaches end of file.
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
            // XmlReader.GetAttribute takes the local name first and the namespace second, the
            // reverse of this method's parameters.
            return reader.GetAttribute(localName, namespaceURI);
        }

        public int GetAttributeCount()
        {
            return reader.AttributeCount;
        }

        public QName GetAttributeName(int index)
        {
            // Checks the reported event, so on the synthetic end of an empty element this throws,
            // while the three getters below, which ask reader.IsStartElement, still succeed there.
            if (currentNodeType != XmlNodeType.Element)
            {
                throw new Exception("An attribute namespace can only be determined when the current nodeis the start element containing the attribute.");
            }
            
            // MoveToAttribute throws ArgumentOutOfRangeException for an index outside 0 to
            // AttributeCount - 1; MoveToElement puts the shared reader back on the element so
            // later calls see it.
            reader.MoveToAttribute(index);
            QName qname = new QName(reader.NamespaceURI, reader.LocalName, reader.Prefix);
            reader.MoveToElement();
            return qname;
        }

        public String GetAttributeNamespace(int index)
        {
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
            // Any index below AttributeCount counts as specified; with 3 attributes, index 2 gives
            // true and index 3 gives false.
            return index < reader.AttributeCount;
        }

        public int GetEventType()
        {
            // End of document needs both a None node and EOF, because a fresh reader is also None
            // but not at EOF, which maps to START_DOCUMENT.
            if ((currentNodeType == XmlNodeType.None) && reader.EOF)
            {
                return XMLStreamConstants.END_DOCUMENT;
            }
            return GetXMLStreamConstant(currentNodeType);

        }

        public String GetText()
        {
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
            return currentNodeType == XmlNodeType.Element || currentNodeType == XmlNodeType.EndElement;
        }

        public String GetNamespaceURI()
        {
            return reader.NamespaceURI;
        }

        public String GetPrefix()
        {
            return reader.Prefix;
        }

        public object GetProperty(String name)
        {
            // No implementation-specific properties are supported.
            return null;
        }

        public void Require(int type, String namespaceURI, String localName)
        {
            if (type != GetEventType())
            {
                throw new XMLStreamException("Expected event type " + type + " but the current event is " + GetEventType());
            }
            // String != compares contents in C#, so equal URIs held in different instances match;
            // a null argument skips its check.
            if (namespaceURI != null && namespaceURI != reader.NamespaceURI)
            {
                throw new XMLStreamException("Expected namespace " + namespaceURI + " but found " + reader.NamespaceURI);
            }
            if (localName != null && localName != reader.LocalName)
            {
                throw new XMLStreamException("Expected local name " + localName + " but found " + reader.LocalName);
            }
        }

        public String GetAttributeType(int index)
        {
            // No DTD types are kept, so every attribute is CDATA.
            return "CDATA";
        }

        /// <summary>
        /// Namespace declarations (xmlns attributes) of the current element; an end tag read from
        /// the document has none, while the end of an empty element still sees its start tag.
        /// </summary>
        public int GetNamespaceCount()
        {
            int count = 0;
            // E.g. <e xmlns="u" xmlns:p="v" id="1"> gives 2, since id is an ordinary attribute.
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                if (IsNamespaceDeclaration(i))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Null for the default namespace declaration.
        /// </summary>
        public String GetNamespacePrefix(int index)
        {
            reader.MoveToAttribute(NamespaceDeclarationIndex(index));
            // For xmlns:p the reader reports prefix "xmlns" and local name "p", giving "p"; for a
            // default xmlns declaration the prefix is empty, giving null.
            String prefix = reader.Prefix == "xmlns" ? reader.LocalName : null;
            reader.MoveToElement();
            return prefix;
        }

        public String GetNamespaceURI(int index)
        {
            return reader.GetAttribute(NamespaceDeclarationIndex(index));
        }

        public NamespaceContext GetNamespaceContext()
        {
            return new ReaderNamespaceContext(reader);
        }

        /// <summary>
        /// Copies up to length characters of the current text, from sourceStart on, and returns
        /// how many were copied.
        /// </summary>
        public int GetTextCharacters(int sourceStart, char[] target, int targetStart, int length)
        {
            String text = reader.Value;
            // E.g. text "hello", sourceStart 2, length 10: min(10, 5 - 2) = 3, so "llo" is copied
            // into target from targetStart and 3 is returned; a sourceStart at or past the end
            // makes the count 0.
            int count = Math.Max(0, Math.Min(length, text.Length - sourceStart));
            text.CopyTo(sourceStart, target, targetStart, count);
            return count;
        }

        /// <summary>
        /// GetTextCharacters returns a fresh array holding just the text, so it starts at 0.
        /// </summary>
        public int GetTextStart()
        {
            return 0;
        }

        /// <summary>
        /// The encoding named in the XML declaration, or null.
        /// </summary>
        public String GetEncoding()
        {
            // Before the first Next this performs the one read of the first node; later calls, and
            // the first Next, find the reader past its initial state and reuse the stored fields.
            ReadDeclaration();
            return declaredEncoding;
        }

        public Location GetLocation()
        {
            return new LineInfoLocation(reader as IXmlLineInfo);
        }

        public String GetVersion()
        {
            ReadDeclaration();
            return declaredVersion;
        }

        public bool IsStandalone()
        {
            ReadDeclaration();
            // Only the exact value "yes" counts; "no" and an absent attribute both give false, and
            // StandaloneSet tells those two apart.
            return declaredStandalone == "yes";
        }

        public bool StandaloneSet()
        {
            ReadDeclaration();
            return declaredStandalone != null;
        }

        public String GetCharacterEncodingScheme()
        {
            ReadDeclaration();
            return declaredEncoding;
        }

        public String GetPITarget()
        {
            return currentNodeType == XmlNodeType.ProcessingInstruction ? reader.Name : null;
        }

        public String GetPIData()
        {
            return currentNodeType == XmlNodeType.ProcessingInstruction ? reader.Value : null;
        }

        /// <summary>
        /// Before anything is read, reads the first node and keeps the XML declaration's values.
        /// The reader stays on that node, which the first Next then skips.
        /// </summary>
        private void ReadDeclaration()
        {
            // Only the very first node can be the declaration, so once the reader has left its
            // initial state there is nothing more to find.
            if (reader.ReadState != ReadState.Initial)
            {
                return;
            }
            // Without a declaration the node read here is the document's first real node, e.g. the
            // root element, and Next's loop starts on it, so it is not skipped.
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                // XmlReader exposes the declaration's version, encoding and standalone as
                // attributes; an absent one gives null.
                declaredVersion = reader.GetAttribute("version");
                declaredEncoding = reader.GetAttribute("encoding");
                declaredStandalone = reader.GetAttribute("standalone");
            }
        }

        private bool IsNamespaceDeclaration(int attributeIndex)
        {
            reader.MoveToAttribute(attributeIndex);
            // Both xmlns and xmlns:p attributes are reported in the namespace reserved for
            // namespace declarations.
            bool isDeclaration = reader.NamespaceURI == "http://www.w3.org/2000/xmlns/";
            reader.MoveToElement();
            return isDeclaration;
        }

        /// <summary>
        /// Attribute index of the index-th namespace declaration; past the last one it gives an
        /// out-of-range index, which makes the caller throw ArgumentOutOfRangeException.
        /// </summary>
        private int NamespaceDeclarationIndex(int index)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                // index counts down only on declarations, because && skips the decrement
                // otherwise; with attributes [id, xmlns:p, xmlns] and index 1, i = 1 turns index
                // to 0 and i = 2 matches, returning 2.
                if (IsNamespaceDeclaration(i) && index-- == 0)
                {
                    return i;
                }
            }
            return reader.AttributeCount;
        }

        /// <summary>
        /// Resolves prefixes against the reader's position at the time of each call.
        /// </summary>
        private sealed class ReaderNamespaceContext : NamespaceContext
        {
            private readonly XmlReader reader;

            internal ReaderNamespaceContext(XmlReader reader)
            {
                this.reader = reader;
            }

            public String GetNamespaceURI(String prefix)
            {
                return reader.LookupNamespace(prefix);
            }

            public String GetPrefix(String namespaceURI)
            {
                IXmlNamespaceResolver resolver = reader as IXmlNamespaceResolver;
                return resolver == null ? null : resolver.LookupPrefix(namespaceURI);
            }

            public Oracle.Determinations.Masquerade.Util.Iterator GetPrefixes(String namespaceURI)
            {
                // At most one prefix is reported, the one LookupPrefix picks, even if several
                // prefixes are bound to the URI.
                String prefix = GetPrefix(namespaceURI);
                if (prefix == null)
                {
                    return Oracle.Determinations.Masquerade.Util.Collections.EMPTY_LIST.Iterator();
                }
                return Oracle.Determinations.Masquerade.Util.Arrays.AsList(prefix).Iterator();
            }
        }

        /// <summary>
        /// Snapshot of the reader's line and column; -1 when the reader keeps no line information.
        /// </summary>
        private sealed class LineInfoLocation : Location
        {
            private readonly int line;
            private readonly int column;

            internal LineInfoLocation(IXmlLineInfo lineInfo)
            {
                // reader as IXmlLineInfo is null when the reader lacks that interface; that case
                // and a reader whose HasLineInfo is false both give -1. The values are copied now,
                // so the Location does not follow later reads.
                bool known = lineInfo != null && lineInfo.HasLineInfo();
                line = known ? lineInfo.LineNumber : -1;
                column = known ? lineInfo.LinePosition : -1;
            }

            public int GetLineNumber()
            {
                return line;
            }

            public int GetColumnNumber()
            {
                return column;
            }

            public int GetCharacterOffset()
            {
                return -1;
            }

            public String GetPublicId()
            {
                return null;
            }

            public String GetSystemId()
            {
                return null;
            }
        }

        /// <summary>
        /// Maps XmlNodeType to StAX event codes. Every type not listed, such as
        /// SignificantWhitespace or XmlDeclaration, gives 0.
        /// </summary>
        private static int GetXMLStreamConstant(XmlNodeType xmlReaderNodeType)
        {
            // The starting value is overwritten by every branch below; None maps to
            // START_DOCUMENT, so GetEventType has to test for EOF before calling this.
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
            else if (xmlReaderNodeType == XmlNodeType.Comment)
                xmlStreamReaderConstant = XMLStreamConstants.COMMENT;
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
