using System;

namespace Oracle.Determinations.Masquerade.Util
{
	using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
	

	/// <summary> Hashtable used to wrap .NET Hashtable</summary>
	public class Hashtable:AbstractMap, Map, System.Collections.IDictionary, System.ICloneable
	{
	    /// <summary> Default Constructor</summary>
		public Hashtable()
		{
			// The table is always the synchronized .NET wrapper. Each single call on it takes the
			// lock, but a sequence of calls is not held under one lock.
			hashTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		}
		
		
		/// <summary> Constructor specifying size of initial buffer</summary>
		/// <param name="capacity">
		/// the initial size of the buffer to use for the hastable
		/// </param>
		public Hashtable(int capacity)
		{
			hashTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(capacity));
		}
		
		
		/// <summary> Constructor specifying a dictionary to pre-load the Hashtable</summary>
		/// <param name="d">
		/// the dictionary containing the preload data
		/// </param>
		public Hashtable(System.Collections.IDictionary d)
		{
			hashTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(d));
		}
		
		
		/// <summary> Constructor specifying a map to pre-load the Hashtable</summary>
		/// <param name="map">
		/// the map containing the preload data
		/// </param>
		public Hashtable(Map map)
		{
			
		  // A map backed by an AbstractDictionary is copied from its underlying table in one step.
		  if (map is AbstractDictionary)
			{
				AbstractDictionary ad = (AbstractDictionary) map;
				hashTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(ad.UnderlyingMap));
				return ;
			}

			hashTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			// Otherwise entries are copied one by one and must enumerate as DictionaryEntry. Null
			// keys are dropped, since the .NET table rejects them.
			foreach (System.Collections.DictionaryEntry o in map)
			{
				if (o.Key != null)
					hashTable[o.Key] = o.Value;
			}
		}
		
		public void Add(object key, object value)
		{
			try
			{
				// A duplicate key throws ArgumentException, passed through unchanged. A null key
				// becomes NullPointerException.
				hashTable.Add(key, value);
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		public bool Contains(System.Object value)
		{
			try
			{
				// Checks values, not keys, just as ContainsValue does.
				return hashTable.ContainsValue(value);
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}

		/// <summary> returns a key enumeration</summary>
		public Enumeration Keys()
		{
			return new HashtableKeys(this);
		}
		
		
		/// <summary> returns an element enumeration</summary>
		public Enumeration Elements()
		{
			return new HashtableElements(this);
		}
		
		
		public override System.Object Get(System.Object key)
		{
			try
			{
				// A null key throws ArgumentNullException in the .NET table, and it is rethrown as
				// NullPointerException. A missing key returns null.
				return hashTable[key];
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		
		public override System.Object Put(System.Object key, System.Object value)
		{
			try
			{
				// Returns the previous value, or null when the key was absent or mapped to null.
				object oldValue = hashTable[key];
				hashTable[key] = value;
				return oldValue;
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		/// <summary> return a set of entries in this map</summary>
		public override Set EntrySet()
		{
			return new HashMapEntrySet(this);
		}

		public override Set KeySet()
		{
			return new KeySet(this);
		}
		
		/// <summary> returns true if the desired key is contained in the map</summary>
		/// <param name="key">
		/// the key to test for
		/// </param>
		/// <returns> true if found, false otherwise
		/// </returns>
		public override bool ContainsKey(System.Object key)
		{
			try
			{
				return hashTable.ContainsKey(key);
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		
		/// <summary>
		/// returns true if the desired element is contained in the map
		/// </summary>
		/// <param name="value">the value to test for
        /// </param>
		/// <returns> true if found, false otherwise
		/// </returns>
		public override bool ContainsValue(System.Object value)
		{
			try
			{
				return hashTable.ContainsValue(value);
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		
		/// <summary> returns the size of the map</summary>
		public override int Size()
		{
			return hashTable.Count;
		}
		
		
		/// <summary> returns true if this map is empty</summary>
		public override bool IsEmpty()
		{
			return hashTable.Count == 0;
		}
		
		
		/// <summary> clears the map</summary>
		public override void Clear()
		{
			hashTable.Clear();
		}
		
		/// <summary> returns a collection of the values held by the map</summary>
		public override Collection Values()
		{
			return new HashMapValues(this);
		}
		
		
		/// <summary> Removes the mapping for this key from the map</summary>
		/// <param name="key">
		/// the object of which to remove the mapping
		/// </param>
		public override System.Object Remove(System.Object key)
		{
			try
			{
				// The value is fetched before removal so it can be returned. It is null if the key
				// was absent.
				object oldValue = Get(key);
				hashTable.Remove(key);
				return oldValue;
			}
			catch (System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			hashTable.CopyTo(array, index);
		}
		
		public override int Count
		{
			get
			{
				return hashTable.Count;
			}
			
		}
		
		
		
		/// <summary> returns the object root (for sync), for this set</summary>
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return hashTable.SyncRoot;
			}
		}
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return hashTable.IsSynchronized;
			}
			
		}
		
		/// <summary> returns an enumerator for this map</summary>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			// The enumerator yields DictionaryEntry items, which helpers that enumerate a Map rely
			// on.
			return hashTable.GetEnumerator();
		}
		System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			return hashTable.GetEnumerator();
		}
		
		/// <summary>
		/// The IDictionary form discards the old value, and a null key throws ArgumentNullException
		/// as .NET raises it.
		/// </summary>
		void System.Collections.IDictionary.Remove(System.Object key)
		{
			hashTable.Remove(key);
		}
		
		System.Collections.ICollection System.Collections.IDictionary.Keys
		{
			get
			{
				return this.hashTable.Keys;
			}
		}
		System.Collections.ICollection System.Collections.IDictionary.Values
		{
			get
			{
				return this.hashTable.Values;
			}
		}
		bool System.Collections.IDictionary.IsReadOnly
		{
			get
			{
				return hashTable.IsReadOnly;
			}
			
		}
		bool System.Collections.IDictionary.IsFixedSize
		{
			get
			{
				return hashTable.IsFixedSize;
			}
			
		}
		
		/// <summary>
		/// Clone this object.
		/// </summary>
		/// <returns>The cloned instance</returns>
		public object Clone()
		{
            // MemberwiseClone alone would share the table, so the copy gets its own. Keys and
            // values are still shared between the two.
            Hashtable clone = (Hashtable)this.MemberwiseClone();
            clone.hashTable = (System.Collections.Hashtable)this.hashTable.Clone();
            return clone;
		}
		
		/// <summary>
		/// the underlying map holding the actual data
		/// </summary>
		internal override System.Collections.Hashtable UnderlyingMap
		{
			get
			{
				return hashTable; 
			}
			
			// This lets KeySetIterator swap in a copied table during iteration. The replacement is
			// used exactly as given.
			set
			{
				this.hashTable = value;
			}
		}
		
	    private System.Collections.Hashtable hashTable = null;
	}
}
