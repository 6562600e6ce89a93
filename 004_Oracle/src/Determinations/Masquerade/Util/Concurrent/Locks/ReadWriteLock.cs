/*
 * Declares a pair of Lock objects, one for reading and one for writing.
 */
namespace Oracle.Determinations.Masquerade.Util.Concurrent.Locks
{
	public interface ReadWriteLock
	{
		Lock ReadLock();
		Lock WriteLock();
	}
}
