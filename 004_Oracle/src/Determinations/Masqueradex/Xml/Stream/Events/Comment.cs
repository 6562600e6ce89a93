/*
 * Declares an XML comment event that exposes its text.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface Comment : XMLEvent
	{
		string GetText();
	}
}
