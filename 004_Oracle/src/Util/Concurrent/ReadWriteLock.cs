/*
 * Declares a pair of this namespace's minimal locks, one for reading and one for writing.
 */
namespace Oracle.Util.Concurrent
{
	public interface ReadWriteLock
	{
		Lock ReadLock();
		Lock WriteLock();
	}
}
