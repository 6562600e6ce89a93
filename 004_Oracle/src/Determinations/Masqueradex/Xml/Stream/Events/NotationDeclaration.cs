/*
 * Declares a notation declaration event with a name and public and system ids.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface NotationDeclaration : XMLEvent
	{
		string GetName();
		string GetPublicId();
		string GetSystemId();
	}
}
