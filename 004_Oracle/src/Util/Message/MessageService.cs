/*
 * Declares two ways, full and simple, to turn a Message into text for a given Locale.
 */
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Util.Message
{
	public interface MessageService
	{
		string GetMessage( Message message, Locale locale );
		string GetSimpleMessage( Message message, Locale locale );
	}
}
