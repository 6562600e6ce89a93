/*
 * Declares a text event that carries its data and flags for whitespace, CDATA and ignorable
 * whitespace.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface Characters : XMLEvent
	{
		string GetData();
		bool IsWhiteSpace();
		bool IsCData();
		bool IsIgnorableWhiteSpace();
	}
}
