/*
 * Declares a single predicate that decides whether an XMLEvent is accepted.
 */
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface EventFilter
	{
		bool Accept(XMLEvent Event);
	}
}
