/*
 * Adapts the untyped Masquerade List to IList<T> by forwarding each call and casting on every
 * read. Insert maps to the list's two-argument Add(index, item), and Remove(item) first finds the
 * index and then removes by position. Elements stored through the untyped list are not
 * type-checked, so a wrong type only shows up as an InvalidCastException when read through the
 * indexer.
 */
using System;
using Oracle.Determinations.Masquerade.Util;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{
	internal sealed class MListWrapper<T> : IList<T>
	{
		readonly Oracle.Determinations.Masquerade.Util.List m_List;

		public MListWrapper(Oracle.Determinations.Masquerade.Util.List list)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}
			m_List = list;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator returns the list's raw enumerator without any casting.
			return m_List.GetEnumerator();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new EnumeratorWrapper<T>(m_List.GetEnumerator());
		}

		public void Add(T item)
		{
			m_List.Add(item);
		}

		public void Clear()
		{
			m_List.Clear();
		}

		public bool Contains(T item)
		{
			return m_List.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			m_List.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item)
		{
			// Only the first matching element is removed, and the return value reports whether one
			// was found.
			int idx = m_List.IndexOf(item);
			if (idx >= 0)
			{
				m_List.Remove(idx);
			}
			return idx >= 0;
		}

		public int Count
		{
			get
			{
				return m_List.Size();
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public int IndexOf(T item)
		{
			return m_List.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			m_List.Add(index, item);
		}

		public void RemoveAt(int index)
		{
			m_List.Remove(index);
		}

		public T this[int index]
		{
			get
			{
				return (T) m_List.Get(index);
			}
			set
			{
				m_List.Set(index, value);
			}
		}
	}
}
