/*
 * Declares a minimal lock with only Lock and Unlock, with no try or timed acquisition.
 */
namespace Oracle.Util.Concurrent
{
	public interface Lock
	{
		void Lock();
		void Unlock();
	}
}
