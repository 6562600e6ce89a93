using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{
	/// <summary>
	/// Read-only generic view of a non-generic collection; elements are cast to T as they are
	/// read, and every mutator throws NotSupportedException.
	/// </summary>
	/// <typeparam name="T">The type of the element.</typeparam>
	internal sealed class CollectionWrapper<T> : ICollection<T>
	{
		private readonly ICollection m_Collection;

		public CollectionWrapper(ICollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			this.m_Collection = collection;
		}

		public int Count
		{
			get { return m_Collection.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public void Add(T item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Remove(T item)
		{
			throw new NotSupportedException();
		}

		public bool Contains(T item)
		{
			foreach (object o in m_Collection)
			{
				if (Object.Equals(o, item))
				{
					return true;
				}
			}
			return false;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			m_Collection.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new EnumeratorWrapper<T>(m_Collection.GetEnumerator());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Collection.GetEnumerator();
		}
	}
}
