/*
 * Implements the SAX XMLReader interface on top of System.Xml. A Parse overload builds or accepts
 * an XmlReader, and ParseStream walks it node by node, turning elements, text, processing
 * instructions and comments into ContentHandler and LexicalHandler calls. Handlers and the
 * namespaces flag must be set before Parse, since the walk reads them from fields, and a
 * ContentHandler is required.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Parsers {
using System;
using System.Xml;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Org.Xml.Sax;
using Org.Xml.Sax.Ext;
using Org.Xml.Sax.Helpers;

public class XMLReaderImpl : XMLReader {

   private EntityResolver entityResolver;
   private DTDHandler dtdHandler;
   private ContentHandler contentHandler;
   private ErrorHandler errorHandler;
   private LexicalHandler lexicalHandler;

   private bool validating = false;
   /// <summary>
   /// Set by every parse from the XML declaration and reported through the is-standalone feature;
   /// SetFeature cannot change it.
   /// </summary>
   private bool standalone = false;
   private bool namespaces = true;

   public XMLReaderImpl() {
   }

   public bool GetFeature(string name) {
       if (name == "http://xml.org/sax/features/validation") {
           return validating;
       }
       else if (name == "http://xml.org/sax/features/is-standalone") {
           return standalone;
       }
       else if (name == "http://xml.org/sax/features/namespaces") {
           return namespaces;
       }
       // Unknown feature names read as false rather than throwing.
       return false;
   }

   public void SetFeature(string name, bool value) {
       if (name == "http://xml.org/sax/features/validation") {
           validating = value;
       }
       else if (name == "http://xml.org/sax/features/namespaces") {
           // Any other name, including is-standalone, is ignored without error.
           namespaces = value;
       }
   }

   public object GetProperty(string name) {
       if (name == "http://xml.org/sax/properties/lexical-handler") {
           return GetLexicalHandler();
       }
       // The lexical-handler property is the only one recognised; any other name throws
       // SAXNotRecognizedException here and in SetProperty.
       throw new SAXNotRecognizedException("Unrecognised property: " + name);
   }

   public void SetProperty(string name, object value) {
       if (name == "http://xml.org/sax/properties/lexical-handler") {
           // A value that is not a LexicalHandler fails the cast with InvalidCastException, while
           // null passes and clears the handler.
           SetLexicalHandler((LexicalHandler) value);
       } else {
           throw new SAXNotRecognizedException("Unrecognised property: " + name);
       }
   }

   public void SetEntityResolver(EntityResolver resolver) {
       entityResolver = resolver;
   }

   public EntityResolver GetEntityResolver() {
       return entityResolver;
   }

   public void SetDTDHandler(DTDHandler handler) {
       dtdHandler = handler;
   }

   public DTDHandler GetDTDHandler() {
       return dtdHandler;
   }

   public void SetContentHandler(ContentHandler handler) {
       contentHandler = handler;
   }

   public ContentHandler GetContentHandler() {
       return contentHandler;
   }

   public void SetErrorHandler(ErrorHandler handler) {
       errorHandler = handler;
   }

   public ErrorHandler GetErrorHandler() {
       return errorHandler;
   }

   public void SetLexicalHandler(LexicalHandler handler) {
       lexicalHandler = handler;
   }

   public LexicalHandler GetLexicalHandler() {
       return lexicalHandler;
   }

   public void Parse(InputSource input) {
       InputStream byteStream = input.GetByteStream();

       // A byte stream takes precedence, and the character stream's TextReader is used only when
       // no byte stream is set.
       if (byteStream == null) {
           Reader reader = input.GetCharacterStream();
           System.IO.TextReader streamReader = reader.TextReader;
           XmlTextReader textReader = new XmlTextReader(streamReader);
           textReader.Namespaces = namespaces;
           // A null XmlResolver stops the reader from fetching external DTDs or entities.
           textReader.XmlResolver = null;
           ParseStream(textReader);
       } else {
           XmlTextReader textReader = new XmlTextReader(byteStream.Stream);
           textReader.Namespaces = namespaces;
           textReader.XmlResolver = null;
           ParseStream(textReader);
       }
   }

   public void Parse(string systemId) {
       XmlTextReader reader = new XmlTextReader(systemId);
       reader.Namespaces = namespaces;
       reader.XmlResolver = null;
       ParseStream(reader);
       // Only this overload closes its reader, and only after ParseStream returns normally.
       reader.Close();
   }

   public void Parse(XmlReader reader) {
       // The caller's reader keeps its own settings, so the namespaces flag is not applied, and
       // the reader is not closed.
       ParseStream(reader);
   }

   private void ParseStream(System.Xml.XmlReader reader) {
       bool more = reader.Read();
       XmlNodeType nt = reader.NodeType;
       // Defaults to true and turns false only when the declaration says otherwise, e.g.
       // standalone="no" gives false, while a document without a declaration gives true.
       standalone = true;

       // Check for standalone in the declaration
       if (nt == XmlNodeType.XmlDeclaration) {
           // Check for a standalone attribute
           String standaloneVal = reader.GetAttribute("standalone");
           if (standaloneVal != null) {
               standalone = standaloneVal == "yes";
           }
       }
       // Called unconditionally, so contentHandler must not be null.
       contentHandler.StartDocument();
       while (more) {
           Attributes attributes;
           if (nt == XmlNodeType.Element) {
               // Attributes are gathered first: GetAttributes moves across them and back to the
               // element, so the names read next belong to the element.
               attributes = GetAttributes(reader);
               contentHandler.StartElement(reader.NamespaceURI,
                       reader.LocalName, reader.Name, attributes);
               // An empty element such as <a/> produces no EndElement node from XmlReader, so its
               // end is reported at once.
               if (reader.IsEmptyElement) {
                   contentHandler.EndElement(reader.NamespaceURI,
                       reader.LocalName, reader.Name);
               }
           } else if (nt == XmlNodeType.EndElement) {
               contentHandler.EndElement(reader.NamespaceURI, reader.LocalName, reader.Name);
           } else if (nt == XmlNodeType.ProcessingInstruction ) {
               contentHandler.ProcessingInstruction(reader.Name, reader.Value);
           } else if (nt == System.Xml.XmlNodeType.Comment) {
               WriteComment(reader.Value);
           } else if (nt == System.Xml.XmlNodeType.Text ||
                       nt == System.Xml.XmlNodeType.CDATA ||
                       nt == System.Xml.XmlNodeType.Whitespace ||
                       nt == System.Xml.XmlNodeType.SignificantWhitespace
                   ) {
               // Text, CDATA and both whitespace kinds all go to Characters, while node types not
               // listed, such as DocumentType, produce no callback.
               WriteCharacters(reader.Value);
           }
           more = reader.Read();
           nt = reader.NodeType;
       }
       contentHandler.EndDocument();
   }

   private void WriteCharacters(String data) {
       int length = data.Length;
       // Empty text is not reported, so Characters never gets a zero length.
       if (length == 0)
           return;

       char[] array = data.ToCharArray();

       contentHandler.Characters(array, 0, length);
   }

   private void WriteComment(String data) {
       // Comments are dropped when no LexicalHandler is set.
       if (lexicalHandler != null) {
           int length = data.Length;
           char[] array = data.ToCharArray();

           lexicalHandler.Comment(array, 0, length);
       }
   }

   private static AttributesImpl GetAttributes (XmlReader reader) {
       AttributesImpl attributes = new AttributesImpl();
       for (bool moreAttr = reader.MoveToFirstAttribute(); moreAttr;
               moreAttr = reader.MoveToNextAttribute()) {
           // Skip namespace declarations..
           if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/") {
               // Every kept attribute is given the type "CDATA".
               attributes.AddAttribute(reader.NamespaceURI, reader.LocalName,
                   reader.Name, "CDATA", reader.Value);
           }
       }
       // Returns the reader to the element node so that IsEmptyElement and the element's names are
       // read correctly after the attribute walk.
       reader.MoveToElement();
       return attributes;
   }
}

}
