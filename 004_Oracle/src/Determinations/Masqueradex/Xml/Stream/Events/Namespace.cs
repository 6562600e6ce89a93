/*
 * Declares a namespace declaration that is also an RBAttr, with prefix, URI and a flag for a
 * default declaration.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface Namespace : RBAttr, XMLEvent
	{
		string GetPrefix();
		string GetNamespaceURI();
		bool IsDefaultNamespaceDeclaration();
	}
}
