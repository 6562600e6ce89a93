/*
 * Declares an entity reference event with its name and its EntityDeclaration.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface EntityReference : XMLEvent
	{
		EntityDeclaration GetDeclaration();
		string GetName();
	}
}
