/*
 * Declares a document type declaration event that gives its text, a processed object form, and
 * Lists of notations and entities.
 */
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface DTD : XMLEvent
	{
		string GetDocumentTypeDeclaration();
		object GetProcessedDTD();
		List GetNotations();
		List GetEntities();
	}
}
