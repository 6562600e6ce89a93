/*
 * Declares creation of XMLEvent objects from an XMLStreamReader, either returned directly or
 * handed to an XMLEventConsumer. It also declares NewInstance, which returns another allocator.
 */
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Util
{
	public interface XMLEventAllocator
	{
		XMLEventAllocator NewInstance();
		XMLEvent Allocate(XMLStreamReader reader);
		void Allocate(XMLStreamReader reader, XMLEventConsumer consumer);
	}
}
