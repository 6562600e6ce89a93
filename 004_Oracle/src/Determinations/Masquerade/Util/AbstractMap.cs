/*
 * Subclasses supply the Java-style core operations (lookup, insert, remove, size and the entry,
 * key and value views), and this base builds the indexer, the IDictionary and ICollection members,
 * ToString, Equals and GetHashCode on top of them. Enumeration goes through EntrySet, wrapped in
 * an AbstractMapEnumerator, so any change to a subclass's EntrySet also changes CopyTo, ToString,
 * Equals and GetHashCode.
 */
using System;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary> <p>A skeletal Map implementation that exposes the java style Map
	/// interface together with the .NET IDictionary interface.
	/// </p>
	/// </summary>
	public abstract class AbstractMap : AbstractDictionary, Map, System.Collections.IDictionary, System.Collections.ICollection, System.Collections.IEnumerable
	{
		protected AbstractMap()
		{
		}
		
		public abstract bool ContainsKey(System.Object key);
		
		public abstract bool ContainsValue(System.Object value);
		
		public abstract Set EntrySet();
		
		public abstract Set KeySet();
		
		public abstract System.Object Get(System.Object key);
		
		public abstract System.Object Put(System.Object key, System.Object val);
		
		public abstract int Size();
		
		public abstract Collection Values();
		
		public abstract System.Object Remove(System.Object key);
		
		public abstract void Clear();
		
		/// <summary> Determines whether the Map is empty.</summary>
		public virtual bool IsEmpty()
		{
			// Relies only on the subclass's Size, so an override of Size decides emptiness as
			// well.
			return Size() == 0;
		}
		
		/// <summary> Gets or stores the value for the specified key.</summary>
		public virtual System.Object this[System.Object key]
		{
			get
			{
				return Get(key);
			}
			set
			{
				Put(key, value);
			}
		}
		
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			try
			{
				// The destination must hold Count entries starting at index; for example, Length
				// 5, index 3 and Count 3 give 5 - 3 = 2 < 3 and throw. That
				// ArgumentOutOfRangeException is an ArgumentException, so the catch below rethrows
				// it as IndexOutOfBoundsException, and a null array surfaces as
				// NullPointerException.
				if (index < 0 || array.Length - index < Count)
				{
					throw new System.ArgumentOutOfRangeException(System.String.Format("Index {0} out of range for array copy", index));
				}
				
				int pos = index;
				// Each element copied is whatever the entry-set enumerator yields, in that
				// enumerator's order.
				foreach (System.Object entry in this)
				{
					array.SetValue(entry, pos++);
				}
			}
			catch (System.NullReferenceException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.ArgumentException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
			}
		}
		
		/// <summary> Gets the size of the Map</summary>
		public virtual int Count
		{
			get
			{
				return Size();
			}
		}
		
		System.Object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}
		
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new AbstractMapEnumerator(EntrySet());
		}
		
		bool System.Collections.IDictionary.Contains(System.Object key)
		{
			return ContainsKey(key);
		}
		
		void System.Collections.IDictionary.Add(System.Object key, System.Object value)
		{
			Put(key, value);
		}
		
		System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			// The cast succeeds only while GetEnumerator returns an object that also implements
			// IDictionaryEnumerator; an override returning a plain IEnumerator makes this throw
			// InvalidCastException.
			return (System.Collections.IDictionaryEnumerator) GetEnumerator();
		}
		
		void System.Collections.IDictionary.Remove(System.Object key)
		{
			Remove(key);
		}
		
		System.Collections.ICollection System.Collections.IDictionary.Keys
		{
			get
			{
				return this.KeySet();
			}
		}
		
		System.Collections.ICollection System.Collections.IDictionary.Values
		{
			get
			{
				return Values();
			}
		}
		
		bool System.Collections.IDictionary.IsReadOnly
		{
			get
			{
				return IsReadOnlyMap();
			}
		}
		
		bool System.Collections.IDictionary.IsFixedSize
		{
			get
			{
				return IsFixedSizeMap();
			}
		}
		
		public virtual bool IsReadOnlyMap()
		{
			return false;
		}
		
		public virtual bool IsFixedSizeMap()
		{
			return false;
		}
		
		internal override System.Collections.Hashtable UnderlyingMap
		{
			get
			{
				// Both accessors throw unless a subclass overrides the property, as HashMap does
				// with its Hashtable.
				throw new System.Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new System.Exception("The method or operation is not implemented.");
			}
		}
		
		public override System.String ToString()
		{
			Oracle.Determinations.Masquerade.Lang.StringBuffer buffer = new Oracle.Determinations.Masquerade.Lang.StringBuffer();
			Set entries = EntrySet();
			Iterator iter = entries.Iterator();
			
			// Produces "{a, b}" with the separator only between entries; an empty map yields "{}".
			buffer.Append('{');
			while (iter.HasNext())
			{
				MapEntry entry = (MapEntry) iter.Next();
				buffer.Append(entry);
				if (iter.HasNext())
				{
					buffer.Append(", ");
				}
			}
			buffer.Append('}');
			
			return buffer.ToString();
		}
		
		public override bool Equals(System.Object obj)
		{
			// Any Map with the same Size whose entries are all contained in this map's entry set
			// counts as equal, so equality depends on how the entry type compares.
			if (obj == this)
				return true;
			
			if (!(obj is Map))
				return false;
			
			Map other = obj as Map;
			if (other.Size() != Size())
				return false;
			
			return EntrySet().ContainsAll(other.EntrySet());
		}
		
		public override int GetHashCode()
		{
			// Summing makes the result independent of iteration order, so two equal maps that
			// iterate differently still agree; the addition wraps on overflow unless the build
			// enables checked arithmetic.
			int hash = 0;
			foreach (MapEntry entry in EntrySet())
			{
				hash += entry.GetHashCode();
			}
			return hash;
		}
	}
}
