/*
 * Declares resolution of a public and system id to an InputSource.
 */
namespace Org.Xml.Sax
{
	public interface EntityResolver
	{
		InputSource ResolveEntity(string publicId, string systemId);
	}
}
