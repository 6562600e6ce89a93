/*
 * Declares resolution of an entity to an object from its public id, system id, base URI and
 * namespace.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLResolver
	{
		object ResolveEntity(string publicID, string systemID, string baseURI, string Namespace);
	}
}
