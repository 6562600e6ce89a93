/*
 * Declares an element start event that exposes its QName and Iterators of attributes and
 * namespaces. It can look up an attribute by QName and resolve a namespace either directly by
 * prefix or through a NamespaceContext.
 */
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface StartElement : XMLEvent
	{
		QName GetName();
		Iterator GetAttributes();
		Iterator GetNamespaces();
		RBAttr GetAttributeByName(QName name);
		NamespaceContext GetNamespaceContext();
		string GetNamespaceURI(string prefix);
	}
}
