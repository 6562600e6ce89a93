/*
 * Declares a message as a code string plus an array of argument objects.
 */
namespace Oracle.Util.Message
{
	public interface Message
	{
		string GetMessageCode();
		object[] GetMessageArgs();
	}
}
