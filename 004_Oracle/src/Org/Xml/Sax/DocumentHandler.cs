using System;

namespace Org.Xml.Sax
{
	/// <summary>
	/// Receives document events from a SAX1 parser; superseded by ContentHandler.
	/// </summary>
	[Obsolete("This class is deprecated", false)]
	public interface DocumentHandler
	{
		void SetDocumentLocator(Locator locator);
		void StartDocument();
		void EndDocument();
		void StartElement(string name, AttributeList atts);
		void EndElement(string name);
		void Characters(char[] ch, int start, int length);
		void IgnorableWhitespace(char[] ch, int start, int length);
		void ProcessingInstruction(string target, string data);
	}
}
