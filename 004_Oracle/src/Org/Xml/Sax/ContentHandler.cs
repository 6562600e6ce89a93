/*
 * Callbacks a SAX2 parser makes in document order, bracketed by StartDocument and EndDocument,
 * with each StartElement paired with an EndElement.
 */
namespace Org.Xml.Sax
{
	/// <summary>
	/// Receives the logical content of a document (SAX2).
	/// </summary>
	public interface ContentHandler
	{
		void SetDocumentLocator(Locator locator);
		void StartDocument();
		void EndDocument();
		void StartPrefixMapping(string prefix, string uri);
		void EndPrefixMapping(string prefix);
		void StartElement(string uri, string localName, string qName, Attributes atts);
		void EndElement(string uri, string localName, string qName);
		/// <summary>
		/// The text is ch[start] to ch[start+length-1]; start 2 and length 3 mean indexes 2 to 4.
		/// </summary>
		void Characters(char[] ch, int start, int length);
		void IgnorableWhitespace(char[] ch, int start, int length);
		void ProcessingInstruction(string target, string data);
		void SkippedEntity(string name);
	}
}
