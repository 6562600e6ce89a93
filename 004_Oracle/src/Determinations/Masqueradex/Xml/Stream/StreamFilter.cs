/*
 * Declares a single predicate that decides whether an XMLStreamReader is accepted.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface StreamFilter
	{
		bool Accept(XMLStreamReader reader);
	}
}
