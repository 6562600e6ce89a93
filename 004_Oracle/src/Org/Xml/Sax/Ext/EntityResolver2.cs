/*
 * Extends EntityResolver with an external subset lookup and a four-argument ResolveEntity that
 * adds a name and a base URI.
 */
namespace Org.Xml.Sax.Ext
{
	public interface EntityResolver2 : EntityResolver
	{
		InputSource GetExternalSubset(string name, string baseURI);
		InputSource ResolveEntity(string name, string publicId, string baseURI, string systemId);
	}
}
