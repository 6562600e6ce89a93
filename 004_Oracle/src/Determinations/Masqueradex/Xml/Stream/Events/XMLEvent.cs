/*
 * Declares the base interface that the other event interfaces extend. It provides an int event
 * type, a Location, a test for each major kind, casts to start element, end element and
 * characters, a schema type QName, and output of the event to a Writer.
 */
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface XMLEvent
	{
		int GetEventType();
		Location GetLocation();
		bool IsStartElement();
		bool IsAttribute();
		bool IsNamespace();
		bool IsEndElement();
		bool IsEntityReference();
		bool IsProcessingInstruction();
		bool IsCharacters();
		bool IsStartDocument();
		bool IsEndDocument();
		StartElement AsStartElement();
		EndElement AsEndElement();
		Characters AsCharacters();
		QName GetSchemaType();
		void WriteAsEncodedUnicode(Oracle.Determinations.Masquerade.IO.Writer writer);
	}
}
