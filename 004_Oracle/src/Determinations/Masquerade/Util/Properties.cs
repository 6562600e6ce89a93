using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Masquerade.Util
{
	///<summary>
	///A port of Properties to C#/.NET).
	///<para>
	///  The <code>Properties</code> class represents a persistent set of
	///  properties. The <code>Properties</code> can be saved to a stream
	///  or loaded from a stream. Each key and its corresponding value in
	///  the property list is a string.
	///</para>
	///<para>
	///  <code>Put</code>, the indexer and <code>IDictionary.Add</code> accept
	///  only <code>String</code> keys and values.
	///</para>
	///<para>
	///  Instances of <code>Hashtable</code> are not synchronized.
	///  If multiple threads access the same hashtable concurrently,
	///  and at least one of the threads modifies the hashtable
	///  structurally, it <i>must</i> be synchronized externally.  (A
	///  structural modification is any operation that adds or deletes one or
	///  more mappings; merely changing the value associated with a key that
	///  an instance already contains does not count as a structural
	///  modification.)  This is typically accomplished by synchronizing on
	///  some object that naturally encapsulates the map.  
	/// </para>
	/// This class has been ported and should only be used until a better 
	/// match can be found in the .NET 2.0 framework.
	/// <seealso cref="Hashtable"/>
	/// </summary>

	public class Properties : AbstractDictionary, Map, System.Collections.IDictionary, System.ICloneable
	{
		/// <summary>
		/// Every operation delegates to this table. Only the insertion paths below enforce string
		/// keys and values.
		/// </summary>
		private Hashtable m_Properties;

		public Properties() : base()
		{
			m_Properties = new Hashtable();
		}

		public void Clear()
		{
			m_Properties.Clear();
		}
		public bool ContainsKey(System.Object key) 
		{
			return m_Properties.ContainsKey(key);
		}

		public bool ContainsValue(System.Object value) 
		{
			return m_Properties.ContainsValue(value);
		}

		public Set EntrySet() 
		{
			return m_Properties.EntrySet();
		}

		public System.Object Get(System.Object key) 
		{
			return m_Properties.Get(key);
		}

		public bool IsEmpty() 
		{
			return m_Properties.IsEmpty();
		}

		public Set KeySet() 
		{
			return m_Properties.KeySet();
		}

		/// <summary>
		/// Null fails the string test too, so a null key or value throws IllegalArgumentException
		/// here, unlike SetProperty.
		/// </summary>
		public System.Object Put(System.Object key, System.Object val) 
		{
			if ((!(key is string)) || (!(val is string)))
				throw new IllegalArgumentException("key or value is not a string");
			return m_Properties.Put(key, val);
		}

		public System.Object Remove(System.Object key) 
		{
			return m_Properties.Remove(key);
		}

		public int Size() 
		{
			return m_Properties.Size();
		}

		public Collection Values() 
		{
			return m_Properties.Values();
		}

		public System.Object this[System.Object key]
		{
			get { return m_Properties[key]; }
			set 
			{
				// Same rule as Put, but the previous value is discarded.
				if ((!(key is string)) || (!(value is string)))
					throw new Oracle.Determinations.Masquerade.Lang.IllegalArgumentException("key or value is not a string");
				m_Properties.Put(key, value);
			}
		}
		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			((System.Collections.ICollection)m_Properties).CopyTo(array, index);
		}

		public int Count
		{
			get { return m_Properties.Count; }
		}

		System.Object System.Collections.ICollection.SyncRoot
		{
			get { return ((System.Collections.ICollection)m_Properties).SyncRoot; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return ((System.Collections.ICollection)m_Properties).IsSynchronized; }
		}


		public override System.Collections.IEnumerator GetEnumerator()
		{
			return m_Properties.GetEnumerator();
		}
		
		/// <summary>
		/// Forwarded so that the map iterators' copy-on-remove replaces the inner table of this
		/// object.
		/// </summary>
		internal override System.Collections.Hashtable UnderlyingMap
		{
			get { return m_Properties.UnderlyingMap; }
			set { m_Properties.UnderlyingMap = value; }
		}

		public string GetProperty(String key)
		{
			// A stored non-string value reads as null, the same as a missing key.
			return m_Properties.Get(key) as string;
		}

		public string GetProperty(String key, string defaultValue)
		{
			// The default is returned both for a missing key and for a non-string value.
			return m_Properties.Get(key) as string ?? defaultValue;
		}

		public String SetProperty(String key, String value)
		{
			// Nulls are reported as NullPointerException here, not as IllegalArgumentException as
			// in Put.
			if (key == null)
				throw new NullPointerException("key is null");
			if (value == null)
				throw new NullPointerException("value is null");
			return m_Properties.Put(key, value) as string;
		}

		public Enumeration PropertyNames()
		{
			return m_Properties.Keys();
		}

		public void Load(InputStream stream) 
		{
			PropertyUtils.Load(m_Properties, stream.Stream);
		}

		public void Store(OutputStream stream, String comments) 
		{
			PropertyUtils.Save(m_Properties, stream.Stream, comments);
		}

		public void LoadFromXML(InputStream stream) 
		{
			PropertyUtils.LoadFromXML(m_Properties, stream.Stream);
		}

		public void StoreToXML(OutputStream stream, String comment) 
		{
			PropertyUtils.SaveToXML(m_Properties, stream.Stream, comment);
		}

		public void StoreToXML(OutputStream stream, String comment, String encoding) 
		{
			// Encoding.GetEncoding throws ArgumentException for an unknown encoding name before
			// anything is written.
			PropertyUtils.SaveToXML(m_Properties, stream.Stream, comment, System.Text.Encoding.GetEncoding(encoding));
		}

		public void List(PrintStream stream)
		{
			// Writes the Store text format to the print stream's writer, passing no comments.
			PropertyUtils.Save(m_Properties, stream.TextWriter, null);
		}

		public override String ToString()
		{
			return m_Properties.ToString();
		}

		bool System.Collections.IDictionary.Contains(System.Object key)
		{
			return m_Properties.Contains(key);
		}

		void System.Collections.IDictionary.Add(System.Object key, System.Object value)
		{
			// Through IDictionary, non-string arguments raise System.ArgumentException naming the
			// parameter, instead of the Java-style exception.
			if (!(key is string))
			{
				throw new System.ArgumentException("Argument must be a string", "key");
			}
			if (!(value is string))
			{
				throw new System.ArgumentException("Argument must be a string", "value");
			}
			m_Properties.Add(key, value);
		}

		System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			// Enumerates the underlying System Hashtable directly, so items are DictionaryEntry
			// values.
			return m_Properties.UnderlyingMap.GetEnumerator();
		}

		void System.Collections.IDictionary.Remove(System.Object key)
		{
			m_Properties.Remove(key);
		}

		System.Collections.ICollection System.Collections.IDictionary.Keys
		{
			get { return m_Properties.UnderlyingMap.Keys; }
		}

		System.Collections.ICollection System.Collections.IDictionary.Values
		{
			get { return m_Properties.UnderlyingMap.Values; }
		}

		bool System.Collections.IDictionary.IsReadOnly
		{
			get { return m_Properties.UnderlyingMap.IsReadOnly; }
		}

		bool System.Collections.IDictionary.IsFixedSize
		{
			get { return m_Properties.UnderlyingMap.IsFixedSize; }
		}

		public System.Object Clone()
		{
			// MemberwiseClone alone would leave both objects sharing m_Properties, so the table is
			// cloned separately.
			Properties copy = (Properties)MemberwiseClone();
			copy.m_Properties = (Hashtable)m_Properties.Clone();
			return copy;
		}
	}
}
