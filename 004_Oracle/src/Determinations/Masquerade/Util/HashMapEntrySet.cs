using System;

namespace Oracle.Determinations.Masquerade.Util
{
	using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
	using UnsupportedOperationException = Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException;
	using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;
	
	/// <summary> Type safe Collection view of HashMap entry set</summary>
	internal class HashMapEntrySet:Set
	{
		/// <summary> Standard constructor. Must be passed parent Map</summary>
		public HashMapEntrySet(Map map)
		{
			// The set holds no entries of its own. Every query and change goes to the map, so the
			// set follows the map's current state.
			this.map = map;
		}
		
		/// <summary>returns true if this Set contains the specified element</summary>
		/// <param name="o">
		/// the object for which to test
		/// </param>
		/// <returns> true if this contains the object
		/// </returns>
		public bool Contains(object o)
		{
			// Membership needs the key to be present and the mapped value to equal the entry's value.
			MapEntry me = o as MapEntry;
			return (me != null) && map.ContainsKey(me.GetKey())
				&& System.Object.Equals(map.Get(me.GetKey()), me.GetValue());
		}
		
		
		/// <summary> returns true if this contains all the elements</summary>
		/// <param name="collection">
		/// the collection to test for
		/// </param>
		/// <returns> true if this contains all of the collection
		/// </returns>
		public bool ContainsAll(System.Collections.ICollection collection)
		{
			try
			{
				// A null collection throws NullReferenceException in the foreach, and it surfaces
				// as NullPointerException.
				foreach (object o in collection)
					if (!Contains(o))
						return false;
				return true;
			}
			catch (System.NullReferenceException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		
		/// <summary> returns true if this Set is empty</summary>
		public bool IsEmpty()
		{
			return (map.Size() == 0);
		}
		
		
		
		/// <summary> returns an iterator on the elements in this Set</summary>
		/// <returns> an iterator
		/// </returns>
		public Iterator Iterator()
		{
			return new EntrySetIterator(map);
		}

		/// <summary> cannot be modified - unsupported</summary>
		public bool Add(object o)
		{
			throw new UnsupportedOperationException();
		}
		
		
		/// <summary> cannot be modified - unsupported</summary>
		public bool AddAll(System.Collections.ICollection collection)
		{
			throw new UnsupportedOperationException();
		}
		
		public bool Remove(object o)
		{
			// As in Contains, removal needs both the key and the value to match. Objects that are
			// not entries are ignored, with false returned.
			MapEntry me = o as MapEntry;
			if (me == null)
				return false;

			object key = me.GetKey();
			// Contains runs first so that the result says whether the map actually changed.
			bool result = Contains(me);
			if (result) map.Remove(key);
			return result;
		}
		
		
		/// <summary> Removes all the members of collection from this Set</summary>
		/// <param name="collection">
		/// the Collection to remove
		/// </param>
		public bool RemoveAll(System.Collections.ICollection collection)
		{
			try
			{
				bool modified = false;
				foreach(object o in collection)
					if (Remove(o))
						modified = true;
				return modified;
			}
			catch (System.NullReferenceException e)
			{
				throw new NullPointerException(e.Message, e);
			}
		}
		
		
		public int Size()
		{
			return map.Size();
		}
		
		
		public void  Clear()
		{
			map.Clear();
		}
		
		
		/// <summary> returns the contents as an array of objects</summary>
		public object[] ToArray()
		{
			int size = Size();
			object[] result = new object[size];
			
			int index = 0;
			foreach (object o in this)
				result[index++] = o;
			return result;
		}
		
		
		/// <summary> returns the contents as an array of objects</summary>
		public object[] ToArray(object[] a)
		{
			int size = Size();
			// The given array is reused only if it is large enough. Otherwise a new one of exactly
			// Size() slots is made.
			object[] result = (a.Length >= size) ? a : new object[size];
			
			int index = 0;
			foreach (object o in this)
				result[index++] = o;
			return result;
		}
		
		
		/// <summary> returns true if this is synchronized</summary>
		
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return map.IsSynchronized;
			}
			
		}
		
		
		
		
		public int Count
		{
			get
			{
				return map.Count;
			}
			
		}
		
		/// <summary> load the contents into an array</summary>
		/// <param name="array">
		/// the array to load
		/// </param>
		/// <param name="index">
		/// the position in the array to start at
		/// </param>
		
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			// Entries are written from index onwards, so the array needs Count slots after it. For
			// example, Count 3 at index 2 needs a Length of at least 5.
			if (array.Length - index < Count)
				throw new System.ArgumentException("Index out of counts");
			if (index < 0)
				throw new System.ArgumentException("Argument is less than zero");
			
			int count = index;
			foreach (object o in this)
			{
				array.SetValue(o, count);
				count++;
			}
		}
		
		
		/// <summary> returns the sync root object</summary>
		
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return map.SyncRoot;
			}
		}
		
		
		/// <summary> returns the Enumerator for this Set</summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// This enumerates through the map's dictionary enumerator, separately from the
			// Iterator used by ToString and GetHashCode.
			return new EntrySetEnumerator((System.Collections.IDictionaryEnumerator) map.GetEnumerator());
		}
		
		
		
		
		/// <summary> a printable representation</summary>
		public override System.String ToString()
		{
			StringBuffer sb = new StringBuffer();
			Iterator i = Iterator();
			
			sb.Append('[');
			while (i.HasNext())
			{
				sb.Append(i.Next());
				if (i.HasNext())
					sb.Append(", ");
			}
			sb.Append(']');
			return sb.ToString();
		}
		
		
		/// <summary> hashcode for this object. Implemented in line with standard contract</summary>
		public override int GetHashCode()
		{
			// The result is the sum of the entry hash codes, so it does not depend on iteration
			// order. Null entries add 0.
			int result = 0;
			Iterator it = Iterator();
			while (it.HasNext())
			{
				object o = it.Next();
				if (o != null)
					result += o.GetHashCode();
			}
			return result;
		}
		
		
		/// <summary> equals operator for this object. Implemented in line with standard contract</summary>
		public override bool Equals(System.Object obj)
		{
			if (obj == this)
				return true;
			if (!(obj is Set))
				return false;
			
			Set s = obj as Set;
			// Equal sizes plus ContainsAll give set equality. Contains matches both keys and values.
			if (s.Size() != Size())
				return false;
			
			return ContainsAll(s);
		}
		
		
		private Map map;
	}
}
