/*
 * Defines distinct int codes 1 through 15, one for each kind of XML stream item: elements, text,
 * comments, documents, entities, attributes, namespaces and declarations.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public static class XMLStreamConstants
	{
		public const int START_ELEMENT = 1;
		public const int END_ELEMENT = 2;
		public const int PROCESSING_INSTRUCTION = 3;
		/// <summary>
		/// SPACE and CDATA have codes separate from CHARACTERS, so a test against CHARACTERS alone
		/// does not match them.
		/// </summary>
		public const int CHARACTERS = 4;
		public const int COMMENT = 5;
		public const int SPACE = 6;
		public const int START_DOCUMENT = 7;
		public const int END_DOCUMENT = 8;
		public const int ENTITY_REFERENCE = 9;
		public const int ATTRIBUTE = 10;
		public const int DTD = 11;
		public const int CDATA = 12;
		public const int NAMESPACE = 13;
		public const int NOTATION_DECLARATION = 14;
		public const int ENTITY_DECLARATION = 15;
	}
}
