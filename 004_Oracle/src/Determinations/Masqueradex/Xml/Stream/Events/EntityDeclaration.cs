/*
 * Declares an entity declaration event with public and system ids, name, notation name,
 * replacement text and base URI.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface EntityDeclaration : XMLEvent
	{
		string GetPublicId();
		string GetSystemId();
		string GetName();
		string GetNotationName();
		string GetReplacementText();
		string GetBaseURI();
	}
}
