/*
 * Declares lookups between namespace prefixes and URIs in both directions, including an Iterator
 * of prefixes for a URI.
 */
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Masqueradex.Xml.Namespace
{
	public interface NamespaceContext
	{
		string GetNamespaceURI(string prefix);
		string GetPrefix(string namespaceURI);
		Iterator GetPrefixes(string namespaceURI);
	}
}
