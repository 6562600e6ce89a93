/*
 * Declares a writer that emits XML item by item. It writes start, empty and end elements,
 * attributes, namespace and default namespace declarations, comments, processing instructions,
 * CDATA, DTD, entity references, and document start and end. Character data can come from a string
 * or a char array slice. The element overloads differ in whether a prefix, namespace URI or only a
 * local name is given, and their three-argument forms take prefix, local name, then namespace URI.
 * Prefix bindings, the default namespace and the namespace context can be set or read, and Flush,
 * Close and property lookup complete the interface.
 */
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLStreamWriter
	{
		void WriteStartElement(string localName);
		void WriteStartElement(string namespaceURI, string localName);
		void WriteStartElement(string prefix, string localName, string namespaceURI);
		void WriteEmptyElement(string namespaceURI, string localName);
		void WriteEmptyElement(string prefix, string localName, string namespaceURI);
		void WriteEmptyElement(string localName);
		void WriteEndElement();
		void WriteEndDocument();
		void Close();
		void Flush();
		void WriteAttribute(string localName, string value);
		/// <summary>
		/// The four-argument form takes prefix and then namespace URI before the local name, a
		/// different order from the three-argument element overloads.
		/// </summary>
		void WriteAttribute(string prefix, string namespaceURI, string localName, string value);
		void WriteAttribute(string namespaceURI, string localName, string value);
		void WriteNamespace(string prefix, string namespaceURI);
		void WriteDefaultNamespace(string namespaceURI);
		void WriteComment(string data);
		void WriteProcessingInstruction(string target);
		void WriteProcessingInstruction(string target, string data);
		void WriteCData(string data);
		void WriteDTD(string dtd);
		void WriteEntityRef(string name);
		void WriteStartDocument();
		void WriteStartDocument(string version);
		void WriteStartDocument(string encoding, string version);
		void WriteCharacters(string text);
		void WriteCharacters(char[] text, int start, int len);
		string GetPrefix(string uri);
		void SetPrefix(string prefix, string uri);
		void SetDefaultNamespace(string uri);
		void SetNamespaceContext(NamespaceContext context);
		NamespaceContext GetNamespaceContext();
		object GetProperty(string name);
	}
}
