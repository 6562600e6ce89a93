using System;
using System.IO;
using System.Xml;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl {
	/// <summary>
	/// Creates XML events from an XmlReader.  A start of document event is always
	/// returned first and an end of document event last.  Node types without a
	/// matching event, such as document type declarations, are skipped.
	/// </summary>
	public class XmlEventReaderReaderImpl : AbstractXMLEventReader {
		private readonly XmlReader xmlReader;

		/// <summary>
		/// Pending events, handed out in the order peekBuffer, peekBuffer2, peekBuffer3. Three
		/// slots are enough for the largest case: a first node `&lt;a/&gt;` queues StartDocument,
		/// StartElement a and EndElement a.
		/// </summary>
		private XMLEvent peekBuffer;
		private XMLEvent peekBuffer2;
		private XMLEvent peekBuffer3;

		/// <summary>
		/// isStart stays true until the first node has been read. isFinish is set once the
		/// XmlReader reports no more nodes.
		/// </summary>
		private bool isStart;
		private bool isFinish;

		/// <summary>
		/// Creates an event reader that reads from the given XmlReader.
		/// </summary>
		/// <param name="reader">the XmlReader to read the events from.</param>
		internal XmlEventReaderReaderImpl(XmlReader reader) {
			xmlReader = reader;
			isStart = true;
		}

		/// <summary>
		/// Read one node from the XmlReader and put the resulting events, if any,
		/// into the peek buffer.
		/// </summary>
		private void ReadToken()  {
			// Reading only happens when the first slot is empty, so queued events are never
			// overwritten. After the end of document has been queued, nothing more is read.
			if (peekBuffer != null || isFinish)  {
				return;
			}

		    bool readResult = false;
		    
            readResult = xmlReader.Read();
            
            // This returns before the start-of-document step below. If the reader yields no nodes
            // at all, only the end document event is queued.
            if (!readResult) {
                peekBuffer = new XmlReaderEndDocument();
                isFinish = true;
                return;
            }
		    
			XmlNodeType token = xmlReader.NodeType;

			// Node types not listed here, such as DocumentType or EntityReference, leave
			// peekBuffer null. Callers keep calling ReadToken until something is queued.
			switch (token)  {
			case XmlNodeType.XmlDeclaration:
				ReadXmlDeclaration();
				break;
			case XmlNodeType.Element:
				ReadStartElement();
				break;
			case XmlNodeType.Text:
			case XmlNodeType.CDATA:
				ReadText(false);
				break;
			case XmlNodeType.Whitespace:
			case XmlNodeType.SignificantWhitespace:
				ReadText(true);
				break;
			case XmlNodeType.EndElement:
				ReadEndElement();
				break;
			case XmlNodeType.ProcessingInstruction:
				ReadProcessingInstruction();
                break;
			case XmlNodeType.Comment:
				ReadComment();
				break;
			}	
			// A start document event is created only for the first node, and only when that node
			// is not an XML declaration, which already queued one. Events read from that node
			// shift down one slot so the start document comes first.
			if (isStart) {
				if (token != XmlNodeType.XmlDeclaration)  {
					peekBuffer3 = peekBuffer2;
					peekBuffer2 = peekBuffer;
					peekBuffer = new XmlReaderStartDocument();
				}
				isStart = false;
			}
            
            
		}
        

		/// <summary>
		/// Reads the XmlDeclaration as a start of document.  The version defaults to
		/// "1.0"; the encoding and the standalone flag are optional.
		/// </summary>
		private void ReadXmlDeclaration() {
			XmlReaderStartDocument startDocument;

			// On an XmlDeclaration node the version, encoding and standalone values are read as
			// attributes. Each is null when absent.
			string version = xmlReader.GetAttribute("version");
			string standAlone = xmlReader.GetAttribute("standalone");
			string encoding = xmlReader.GetAttribute("encoding");
            
			// Must have XML version.
			if (version == null)
                version = "1.0";

			// Only the exact, case-sensitive value "yes" counts as standalone. "no" or any other
			// value gives false.
			if (standAlone != null) {
				// The document is stand alone.
				bool isStandAlone = standAlone.Equals("yes");
			    
				if (encoding == null) {
					startDocument = new XmlReaderStartDocument(version, isStandAlone);
				} else {
					startDocument =  new XmlReaderStartDocument(version, encoding, isStandAlone);
				}
			} else {
				// The document is not stand alone, character encoding is optional.
				if (encoding != null) {
					startDocument = new XmlReaderStartDocument(version, encoding);
				} else {
					startDocument = new XmlReaderStartDocument(version);
				}
			}
            
			peekBuffer = startDocument;
		}

		
		/// <summary>
		/// Create the StartElement event with its attributes, followed by an EndElement
		/// event if the element is empty.
		/// </summary>
		private void ReadStartElement() {
			// Localname does not have the namespace prefix, but name does.
			string name = xmlReader.LocalName;
            
			string namespaceUri = xmlReader.NamespaceURI;
			
			QName qname;
			
			if (namespaceUri == null) {
				qname = new QName(name);
			} else {
				qname = new QName(namespaceUri, name);
			}

			// Stays null when the element has no attributes, so XmlReaderStartElement receives
			// null rather than an empty array.
			RBAttr[] attributes = null;
			
			// Get all of the attributes.
			if (xmlReader.HasAttributes) {
				// AttributeCount includes xmlns namespace declarations. They are stored here as
				// ordinary attributes.
				attributes = new RBAttr[xmlReader.AttributeCount];
				
				bool onAttribute = xmlReader.MoveToFirstAttribute();
				int index = 0;
                
				// The reader must be on an attribute to read it and go to the next attribute.
				while (onAttribute) {
					name = xmlReader.LocalName;
					namespaceUri = xmlReader.NamespaceURI;
					
					string value = xmlReader.Value;
					
					QName attrQname;
					
					if (namespaceUri == null) {
						attrQname = new QName(name);
					} else {
						attrQname = new QName(namespaceUri, name);
					}

					XmlReaderAttribute xmlAttr = new XmlReaderAttribute(attrQname, value);
					attributes[index++] = xmlAttr;
					
					onAttribute = xmlReader.MoveToNextAttribute();
				}
				
				// This must come before the IsEmptyElement test. IsEmptyElement is false while the
				// reader sits on an attribute, and the next Read continues from the element.
				xmlReader.MoveToElement();
			}
			
			XmlReaderStartElement xmlStart = new XmlReaderStartElement(qname, attributes);
			peekBuffer = xmlStart;
			
			// If it is an empty element then immediately return the end element.
			if (xmlReader.IsEmptyElement) {
				XmlReaderEndElement el = new XmlReaderEndElement(qname);
				peekBuffer2 = el;
			}
		}
		
		/// <summary>
		/// Create the EndElement event.
		/// </summary>
		private void ReadEndElement() {
			string name = xmlReader.LocalName;
			string namespaceUri = xmlReader.NamespaceURI;
			
			QName qname;
			
			if (namespaceUri == null) {
				qname = new QName(name);
			} else {
				qname = new QName(namespaceUri, name);
			}

			XmlReaderEndElement el = new XmlReaderEndElement(qname);
			peekBuffer = el;
		}
        
		/// <summary>
		/// Create a text element event.
		/// </summary>
		/// <param name="whitespace">Contains only whitespace</param>
		private void ReadText(bool whitespace) {
			// CDATA sections arrive here as plain characters, and nothing marks them as CDATA.
			string value = xmlReader.Value;
			XmlReaderCharacters ch = new XmlReaderCharacters(value, whitespace);
			peekBuffer = ch;
		}

		/// <summary>
		/// Create an event for a processing instruction.
		/// </summary>
		private void ReadProcessingInstruction() {
			string target = xmlReader.Name;
			string data = xmlReader.Value;

			if (data != null)
				peekBuffer = new XmlReaderProcessingInstruction(target, data);
			else
				peekBuffer = new XmlReaderProcessingInstruction(target);				
		}

		private void ReadComment() {
			string data = xmlReader.Value;
			
			XmlReaderComment c = new XmlReaderComment(data);
			peekBuffer = c;
		}
        
		/// <summary>
		/// Return the next event and remove it from the peek buffer.
		/// </summary>
		public override XMLEvent NextEvent()  {
            // The first slot is returned and the other two move up one place. peekBuffer3 is
            // cleared because ReadToken never queues more than three events.
            if (!HasNext()) {
                throw new NoSuchElementException();
            }
            
            while (peekBuffer == null) {
                ReadToken();
            }

            XMLEvent ret = peekBuffer;
            peekBuffer = peekBuffer2;
            peekBuffer2 = peekBuffer3;
            peekBuffer3 = null;
            
            // Records the type of the event most recently handed out, not the one being peeked.
            lastEventType = ret.GetEventType();

            return ret;
            
		}
		
		/// <summary>
		/// Parse the tokens to return the next event.  Nothing will be parsed if
		/// there is a non-null value assigned to peekBuffer.
		/// </summary>
		public override XMLEvent Peek() {
            if (!HasNext())
                throw new NoSuchElementException();

            // The loop is needed because skipped node types queue nothing. The event stays queued,
            // so the following NextEvent or Next returns the same one.
            while (peekBuffer == null) {
                ReadToken();
            }

            return peekBuffer;
		}
		
		/// <summary>
		/// Closing the XMLReader calls the reader's close function.
		/// </summary>
		public override void Close() {
			// The XmlReader is closed here, so the caller gives up ownership of it to this object.
			xmlReader.Close();
		}
        

		#region Iterator members
		/// <summary>
		/// Returns the next XML event.
		/// </summary>
		/// <returns>the next event.</returns>
		public override Object Next() {
			// Same behaviour as NextEvent, but exposed through the iterator interface.
			if (HasNext() == false)
				throw new NoSuchElementException();
			
			while (peekBuffer == null) {
				ReadToken();
			}

			XMLEvent ret = peekBuffer;
			peekBuffer = peekBuffer2;
			peekBuffer2 = peekBuffer3;
			peekBuffer3 = null;

		    lastEventType = ret.GetEventType();
            
			return ret;
		}
		
		public override void Remove() {
			throw new UnsupportedOperationException();
		}
		#endregion
	}
}
