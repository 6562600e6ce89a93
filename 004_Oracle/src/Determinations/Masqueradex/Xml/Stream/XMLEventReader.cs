/*
 * Declares an event reader that is also an Iterator. It adds NextEvent and Peek, helpers for
 * element text and the next tag, property lookup by name, and Close.
 */
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLEventReader : Iterator
	{
		XMLEvent NextEvent();
		XMLEvent Peek();
		string GetElementText();
		XMLEvent NextTag();
		object GetProperty(string name);
		void Close();
	}
}
