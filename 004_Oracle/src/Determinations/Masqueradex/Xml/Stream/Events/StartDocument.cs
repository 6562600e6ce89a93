/*
 * Declares a document start event with system id, encoding, standalone and version, plus flags
 * telling whether the encoding and standalone values were set.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface StartDocument : XMLEvent
	{
		string GetSystemId();
		string GetCharacterEncodingScheme();
		bool EncodingSet();
		bool IsStandalone();
		bool StandaloneSet();
		string GetVersion();
	}
}
