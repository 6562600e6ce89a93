/*
 * Adapts the framework's ReaderWriterLock to the library's ReadWriteLock and Lock interfaces. Each
 * instance creates one ReaderWriterLock and hands it to a read view and a write view, so both
 * views coordinate through the same lock. Each view's Lock, TryLock and Unlock map directly onto
 * the reader or writer acquire and release calls. The underlying lock lets a thread take again a
 * lock it already holds, so every successful acquisition needs its own matching Unlock on the same
 * view.
 */
using System;
using System.Threading;

using Oracle.Determinations.Masquerade.Util.Concurrent;

namespace Oracle.Determinations.Masquerade.Util.Concurrent.Locks
{
	public class ReentrantReadWriteLock : ReadWriteLock
	{
		private readonly ReaderWriterLock m_rwLock;
		private readonly ReentrantReadWriteLock.MyReadLock m_readLock;
		private readonly ReentrantReadWriteLock.MyWriteLock m_writeLock;

		public ReentrantReadWriteLock()
		{
			m_rwLock = new ReaderWriterLock();
			m_readLock = new ReentrantReadWriteLock.MyReadLock(m_rwLock);
			m_writeLock = new ReentrantReadWriteLock.MyWriteLock(m_rwLock);
		}

		#region ReadWriteLock Members

		/// <summary>
		/// Returns the single write view built in the constructor, so repeated calls give the same
		/// object.
		/// </summary>
		public Lock WriteLock()
		{
			return m_writeLock;
		}

		public Lock ReadLock()
		{
			return m_readLock;
		}

		#endregion


		public bool IsWriteLockedByCurrentThread()
		{
			return m_rwLock.IsWriterLockHeld;
		}

		public class MyReadLock : Lock
		{
			private readonly ReaderWriterLock m_rwLock;

			public MyReadLock(ReaderWriterLock myLock)
			{
				m_rwLock = myLock;
			}

			#region Lock Members

			public void Lock()
			{
				m_rwLock.AcquireReaderLock(Timeout.Infinite);
			}

			/// <summary>
			/// A zero timeout makes the acquire return at once, or throw ApplicationException when
			/// the lock is not free; that exception becomes false.
			/// </summary>
			public bool TryLock()
			{
				try
				{
					m_rwLock.AcquireReaderLock(0);
				}
				catch (ApplicationException)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Converts the wait into a form the acquire accepts. A tick is 100 ns, so 250
			/// microseconds becomes 250 * 10 = 2500 ticks, and 1550 nanoseconds becomes 15 ticks
			/// with the remainder dropped; seconds and milliseconds are narrowed to int.
			/// </summary>
			public bool TryLock(long wait, TimeUnit timeUnit)
			{
				try
				{
					if (timeUnit == TimeUnit.SECONDS)
					{
						m_rwLock.AcquireReaderLock(new TimeSpan(0, 0, (int)wait));
					}
					else if (timeUnit == TimeUnit.MILLISECONDS)
					{
						m_rwLock.AcquireReaderLock((int)wait);
					}
					else if (timeUnit == TimeUnit.MICROSECONDS)
					{
						m_rwLock.AcquireReaderLock(new TimeSpan(wait * (TimeSpan.TicksPerMillisecond / 1000)));
					}
					else if (timeUnit == TimeUnit.NANOSECONDS)
					{
						m_rwLock.AcquireReaderLock(new TimeSpan(wait / 100));
					}

					return true;
				}
				catch (ApplicationException)
				{
					return false;
				}
			}

			public void Unlock()
			{
				m_rwLock.ReleaseReaderLock();
			}

			#endregion
		}

		public class MyWriteLock : Lock
		{
			private readonly ReaderWriterLock m_rwLock;

			public MyWriteLock(ReaderWriterLock myLock)
			{
				m_rwLock = myLock;
			}

			#region Lock Members

			public void Lock()
			{
				m_rwLock.AcquireWriterLock(Timeout.Infinite);
			}

			public bool TryLock()
			{
				try
				{
					m_rwLock.AcquireWriterLock(0);
				}
				catch (ApplicationException)
				{
					return false;
				}

				return true;
			}


			public bool TryLock(long wait, TimeUnit timeUnit)
			{
				try
				{
					if (timeUnit == TimeUnit.SECONDS)
					{
						m_rwLock.AcquireWriterLock(new TimeSpan(0, 0, (int)wait));
					}
					else if (timeUnit == TimeUnit.MILLISECONDS)
					{
						m_rwLock.AcquireWriterLock((int)wait);
					}
					else if (timeUnit == TimeUnit.MICROSECONDS)
					{
						m_rwLock.AcquireWriterLock(new TimeSpan(wait * (TimeSpan.TicksPerMillisecond / 1000)));
					}
					else if (timeUnit == TimeUnit.NANOSECONDS)
					{
						m_rwLock.AcquireWriterLock(new TimeSpan(wait / 100));
					}

					return true;
				}
				catch (ApplicationException)
				{
					return false;
				}
			}

			public void Unlock()
			{
				m_rwLock.ReleaseWriterLock();
			}

			#endregion
		}
	}
}
