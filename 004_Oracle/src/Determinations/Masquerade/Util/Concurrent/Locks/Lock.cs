/*
 * Declares a lock with blocking, immediate and timed acquisition plus release, where the timed
 * TryLock takes an amount and a TimeUnit.
 */
namespace Oracle.Determinations.Masquerade.Util.Concurrent.Locks
{
	public interface Lock
	{
		void Lock();
		bool TryLock();
		bool TryLock(long waitTime, TimeUnit timeUnit);
		void Unlock();
	}
}
