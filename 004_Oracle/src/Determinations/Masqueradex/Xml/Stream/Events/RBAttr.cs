/*
 * Declares an attribute event with a QName, a string value, a DTD type and a flag for whether it
 * was specified.
 */
using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface RBAttr : XMLEvent
	{
		QName GetName();
		string GetValue();
		string GetDTDType();
		bool IsSpecified();
	}
}
