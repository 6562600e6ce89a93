using System;
using System.Collections;
using Iterator = System.Collections.IEnumerator;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary> <p>A hash table based Map interface implementation. This allows null
	/// key-value pairs and approximates the java 1.2 Collections interface
	/// HashMap.
	/// </p>
	/// </summary>
	public class HashMap : AbstractMap, System.Collections.IDictionary, System.ICloneable
	{
		/// <summary>
		/// Hashtable cannot hold a null key. A null key therefore lives in nullKey and nullValue
		/// beside the table, every operation checks key == null first, and the size counts that
		/// slot as one entry.
		/// </summary>
		private System.Collections.Hashtable hashMap;
		/// <summary>
		/// This flag tells "null key mapped to null" apart from "no null key", which nullValue
		/// alone cannot do.
		/// </summary>
		private bool nullKey = false;
		private object nullValue;
		
		/// <summary> Creates a HashMap instance</summary>
		public HashMap()
		{
			hashMap = new System.Collections.Hashtable();
		}
		
		/// <summary> Creates a HashMap instance with the specified initial capacity.</summary>
		/// <param name="capacity">The initial capacity of the HashMap
		/// </param>
		public HashMap(int capacity)
		{
			hashMap = new System.Collections.Hashtable(capacity);
		}
		
		/// <summary> Creates a HashMap instance with the mappings defined in dictionary.</summary>
		/// <param name="d">The dictionary to be mapped
		/// </param>
		public HashMap(System.Collections.IDictionary d)
		{
			hashMap = new System.Collections.Hashtable(d);
		}
		
		/// <summary> Creates a HashMap instance with the mappings defined in map.</summary>
		/// <param name="map">The map to be mapped
		/// </param>
		public HashMap(Map map)
		{
			if (map is HashMap)
			{
				HashMap o = (HashMap) map;
				// The Hashtable is copied and the null-key slot is carried over. The keys and
				// values themselves are shared, not cloned.
				hashMap = new System.Collections.Hashtable(o.UnderlyingMap);
				nullKey = o.nullKey;
				nullValue = o.nullValue;
			}
			else if (map is AbstractDictionary)
			{
				AbstractDictionary o = (AbstractDictionary) map;
				// Only the underlying Hashtable is copied here.
				hashMap = new System.Collections.Hashtable(o.UnderlyingMap);
			}
			else
			{
				hashMap = new System.Collections.Hashtable();
				System.Collections.IEnumerator it = (map.KeySet()).GetEnumerator();
				
				while (it.MoveNext())
				{
					object o = it.Current;
					// A null key from any other map goes into the side slot.
					if (o == null)
					{
						nullValue = map.Get(o);
						nullKey = true;
					}
					else
						hashMap[o] = map.Get(o);
				}
			}
		}
		
		/// <summary> Gets an object in the HashMap</summary>
		/// <param name="key">the key to be searched in the HashMap
		/// </param>
		/// <returns> the object stored in the HashMap for the specified key.
		/// </returns>
		public override Object Get(Object key)
		{
			// A missing key and a key mapped to null both return null. Use ContainsKey to tell
			// them apart.
			if (key == null)
				return nullValue;
			else
				return hashMap[key];
		}
		
		/// <summary> Determines whether the HashMap contains the specified key</summary>
		/// <param name="key">the key to be searched in the HashMap
		/// </param>
		/// <returns> true if the key is present in the HashMap, or false if it is not.
		/// </returns>
		public override bool ContainsKey(System.Object key)
		{
			if (key == null)
				return nullKey;
			else
				return hashMap.ContainsKey(key);
		}
		
		/// <summary> Determines whether the given object is stored in the HashMap.</summary>
		/// <param name="value">the value to be searched in the HashMap
		/// </param>
		/// <returns> true if the value is present in the HashMap, or false if it is not.
		/// </returns>
		public override bool ContainsValue(System.Object value)
		{
			// The null-key slot is checked before the table. For example, Put(null, "x") makes
			// ContainsValue("x") true.
			if (nullKey == true)
			{
				if (value == null)
				{
					if (nullValue == null)
						return true;
				}
				else if (value.Equals(nullValue))
				{
					return true;
				}
			}
			return hashMap.ContainsValue(value);
		}
		
		/// <summary> Retrieves a set of all the existing entries in the HashMap</summary>
		/// <returns> a HashMap S)et containing all the HashMapEntries
		/// </returns>
		public override Set EntrySet()
		{
			return new HashMapEntrySet(this);
		}
		
		/// <summary> Retireves a set of all the keys present in the HashMap</summary>
		/// <returns> an HashMap S)et containing all the keys
		/// </returns>
		public override Set KeySet()
		{
			return new KeySet(this);
		}
		
		/// <summary> Store a key-value pair in the HashMap</summary>
		/// <param name="key">the key to be stored in the HashMap
		/// </param>
		/// <param name="value">the value to be stored in the HashMap for the specified key
		/// </param>
		/// <returns> the previous value stored in the HashMap for the specified key or
		/// null if the key-value pair is not previously stored.
		/// </returns>
		public override Object Put(System.Object key, System.Object value)
		{
			object result;
			// Put(null, v) returns the previous null-slot value, or null if there was none.
			if (key == null)
			{
				result = nullValue;
				nullValue = value;
				nullKey = true;
			}
			else
			{
				result = hashMap[key];
				// The indexer adds or replaces, where Hashtable.Add would throw on a duplicate.
				hashMap[key] = value;
			}
			return result;
		}
		
		/// <summary> Gets the size of the HashMap</summary>
		/// <returns> an integer value representing the size of the HashMap.
		/// </returns>
		public override int Size()
		{
			// Count below must use the same rule so that both sizes agree.
			if (nullKey)
				return hashMap.Count + 1;
			else
				return hashMap.Count;
		}
		
		/// <summary> Determines whether the HashMap is empty.</summary>
		/// <returns> false if the Map has elements store din it, or true if it is empty.
		/// </returns>
		public override bool IsEmpty()
		{
			return ((nullKey == false) && hashMap.Count == 0);
		}
		
		/// <summary> Retrieves a list of all the values stored in a HashMap</summary>
		/// <returns> a HashMap Collection containing all the java.lang.Objects that are
		/// stored in the HashMap.
		/// </returns>
		public override Collection Values()
		{
			return new HashMapValues(this);
		}
		
		/// <summary> Removes a key value pair, specified by its key, from the HashMap.</summary>
		/// <param name="key">the key corresponding to the key-value pair to be removed
		/// </param>
		/// <returns> the value pertaining to the key that was removed from the HashMap or
		/// null if the key is not stored in the HashMap.
		/// </returns>
		public override Object Remove(System.Object key)
		{
			object result = null;
			
			if (key == null)
			{
				result = nullValue;
				nullValue = null;
				nullKey = false;
			}
			else
			{
				// The old value is read before removal so it can be returned. For a missing key
				// this yields null and the removal does nothing.
				result = Get(key);
				hashMap.Remove(key);
			}
			
			return result;
		}
		
		/// <summary> Clears the HashMap</summary>
		public override void  Clear()
		{
			// Both null-slot fields are reset so that a cleared map reports no null key.
			nullValue = null;
			nullKey = false;
			hashMap.Clear();
		}
		
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			hashMap.CopyTo(array, index);
			if (nullKey)
				array.SetValue(new System.Collections.DictionaryEntry(null, nullValue), index + hashMap.Count);
		}
		
		/// <summary>  Gets the size of the Map
		/// 
		/// </summary>
		/// <returns> an integer value representing the size of the Map.
		/// </returns>
		public override int Count
		{
			get
			{
				if (nullKey)
					return hashMap.Count + 1;
				else
					return hashMap.Count;
			}
		}
		
		/// <summary>  Retrieves the object that has to be synchronized to make use of the
		/// Dictionary object in multithread environment.
		/// 
		/// </summary>
		/// <returns> the object that has to be synchronized in a multithreaded
		/// environment.
		/// </returns>
		Object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return hashMap.SyncRoot;
			}
		}
		
		/// <summary>  Determines whether the dictionary can be used in a multi-thread
		/// environment and is thread safe.
		/// 
		/// </summary>
		/// <returns> true if the dictionary can be used in a multi thread environement
		/// and is threadsafe, or false if it is not.
		/// </returns>
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return hashMap.IsSynchronized;
			}
		}
		
		/// <summary> Retireves the Enumerator interface for the Map
		/// 
		/// </summary>
		/// <returns> An  enumerator instance
		/// </returns>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			// Without a null key the Hashtable's own enumerator is returned. With one,
			// NullableDictionaryEnumerator is used so that entry is included.
			if (nullKey)
				return new NullableDictionaryEnumerator(this);
			else
				return hashMap.GetEnumerator();
		}
		
		public System.Object Clone()
		{
			// MemberwiseClone copies the null-key fields. The table is cloned so the two maps do
			// not share entries, while keys and values stay shared.
			HashMap t = (HashMap) this.MemberwiseClone();
			t.hashMap = (System.Collections.Hashtable) this.hashMap.Clone();
			return t;
		}
		
		internal override System.Collections.Hashtable UnderlyingMap
		{
			get
			{
				// This returns the live table, which never contains the null-key entry.
				return hashMap;
			}
			
			set
			{
				hashMap = value;
			}
		}
	}
}
