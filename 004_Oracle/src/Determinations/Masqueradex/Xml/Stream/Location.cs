/*
 * Declares a position in a document: line, column, character offset, and public and system ids.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface Location
	{
		int GetLineNumber();
		int GetColumnNumber();
		int GetCharacterOffset();
		string GetPublicId();
		string GetSystemId();
	}
}
