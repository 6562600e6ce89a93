/*
 * Declares an element end event that exposes the element's QName and an Iterator over its
 * namespaces.
 */
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface EndElement : XMLEvent
	{
		QName GetName();
		Iterator GetNamespaces();
	}
}
