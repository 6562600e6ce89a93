/*
 * Declares a sink that accepts XMLEvent objects one at a time through Add.
 */
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Util
{
	public interface XMLEventConsumer
	{
		void Add(XMLEvent Event);
	}
}
