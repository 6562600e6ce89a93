/*
 * Presents a Masquerade Map as an IDictionary<TKey, TValue> by forwarding calls to Put, Get,
 * Remove and ContainsKey, and by wrapping the map's enumerator, key set and values. Because both
 * Add overloads call Put, adding a key that already exists overwrites its value instead of
 * throwing. A missing key makes the indexer throw KeyNotFoundException, while TryGetValue returns
 * false with a default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Util.Collections.Generic
{
	internal sealed class MapWrapper<TKey, TValue> : IDictionary<TKey, TValue>
	{
		readonly Map m_Map;
		
		public MapWrapper(Map map)
		{
			if (map == null)
			{
				throw new ArgumentNullException();
			}
			m_Map = map;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return new DictionaryEnumerator<TKey, TValue>(m_Map.GetEnumerator() as IDictionaryEnumerator);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			m_Map.Put(item.Key, item.Value);
		}

		public void Clear()
		{
			m_Map.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			if (!m_Map.ContainsKey(item.Key))
			{
				return false;
			}
			// A pair counts as present only when its key exists and the stored value Equals the
			// pair's value.
			return m_Map.Get(item.Key).Equals(item.Value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
		{
			// if there aren't enough elements from index to end of array to cope
			if ((array.Length - index) < this.Count || index < 0)
			{
				// For example, an array of length 5 with index 3 and Count 3 leaves only 2 slots,
				// and 2 < 3, so this throws.
				throw new ArgumentOutOfRangeException(string.Format( "Index {0} is out of range for array copy", index));
			}
			
			// Entries are written in the map's enumeration order, starting at index.
			IEnumerator<KeyValuePair<TKey, TValue>> iterator = this.GetEnumerator();
			int i = index;
			while (iterator.MoveNext())
			{
				KeyValuePair<TKey, TValue> current = iterator.Current;
				array.SetValue(current, i++);
			}
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes only when the key is present and its stored value equals the pair's value.
			bool contains = Contains(item);
			if (contains) m_Map.Remove(item.Key);
			return contains;
		}

		public int Count
		{
			get
			{
				return m_Map.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool ContainsKey(TKey key)
		{
			return m_Map.ContainsKey(key);
		}

		public void Add(TKey key, TValue value)
		{
			m_Map.Put(key, value);
		}

		public bool Remove(TKey key)
		{
			// The result reports whether the key existed before the call; Remove runs either way.
			bool contains = m_Map.ContainsKey(key);
			m_Map.Remove(key);
			return contains;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			if (m_Map.ContainsKey(key))
			{
				value = (TValue) m_Map.Get(key);
				return true;
			}
			else
			{
				value = default(TValue);
				return false;
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				if (m_Map.ContainsKey(key))
				{
					return (TValue) m_Map.Get(key);
				}
				throw new KeyNotFoundException();
			}
			set
			{
				m_Map.Put(key, value);
			}
		}

		public ICollection<TKey> Keys
		{
			get
			{
				// Each access builds a new wrapper over KeySet(), and Values does the same over
				// Values().
				return new CollectionWrapper<TKey>(m_Map.KeySet());
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				return new CollectionWrapper<TValue>(m_Map.Values());
			}
		}
	}
}
