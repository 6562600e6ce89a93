/*
 * Declares a cursor-style reader in which Next and NextTag return an int event type and the
 * getters describe the current item. HasNext reports whether more remain, and Require takes an
 * event type plus a namespace and local name. Attributes and namespace declarations are read by
 * count and index, and attribute values can also be found by namespace and local name. Text can be
 * read as a string or through char arrays with a start and length, alongside getters for the name,
 * document version, encoding, standalone setting and processing instruction.
 */
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLStreamReader
	{
		object GetProperty(string name);
		int Next();
		void Require(int type, string namespaceURI, string localName);
		string GetElementText();
		int NextTag();
		bool HasNext();
		void Close();
		string GetNamespaceURI(string prefix);
		bool IsStartElement();
		bool IsEndElement();
		bool IsCharacters();
		bool IsWhiteSpace();
		string GetAttributeValue(string namespaceURI, string localName);
		int GetAttributeCount();
		QName GetAttributeName(int index);
		string GetAttributeNamespace(int index);
		string GetAttributeLocalName(int index);
		string GetAttributePrefix(int index);
		string GetAttributeType(int index);
		string GetAttributeValue(int index);
		bool IsAttributeSpecified(int index);
		int GetNamespaceCount();
		string GetNamespacePrefix(int index);
		string GetNamespaceURI(int index);
		NamespaceContext GetNamespaceContext();
		int GetEventType();
		string GetText();
		char[] GetTextCharacters();
		int GetTextCharacters(int sourceStart, char[] target, int targetStart, int length);
		int GetTextStart();
		int GetTextLength();
		string GetEncoding();
		bool HasText();
		Location GetLocation();
		QName GetName();
		string GetLocalName();
		bool HasName();
		string GetNamespaceURI();
		string GetPrefix();
		string GetVersion();
		bool IsStandalone();
		bool StandaloneSet();
		string GetCharacterEncodingScheme();
		string GetPITarget();
		string GetPIData();
	}
}
