using System;
using System.Collections.Generic;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Class for a immutable map with one element.
    /// </summary>
    class SingletonMap : Map, System.Collections.IDictionary
    {
        private readonly object key;
        private readonly object val;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="val">The value.</param>
        internal SingletonMap(object key, object val)
        {
            this.key = key;
            this.val = val;
        }

        /// <summary>
        /// Indicates if the map contains the specified key.
        /// <para>
        /// Note: Dictionary of Java allowed null values in <see cref="ContainsKey"/> and <see cref="ContainsValue"/>.
        /// But .NET framework does not, so guard against that.
        /// </para>
        /// </summary>
        /// <param name="key">Specified key.</param>
        /// <returns>True, if the map contains the key. False otherwise.</returns>
        public bool ContainsKey(object key)
        {
            // Reference equality covers null == null, so a null key is found only when the stored
            // key is also null.
            if (key == this.key)
                return true;
            // Equals is called on the argument, so its type decides equality against the stored
            // key.
            return (key != null) && key.Equals(this.key);
        }

        /// <summary>
        /// Indicates if the map contains the specified value.
        /// <para>
        /// Note: Dictionary of Java allowed null values in <see cref="ContainsKey"/> and <see cref="ContainsValue"/>.
        /// But .NET framework does not, so guard against that.
        /// </para>
        /// </summary>
        /// <param name="value">Specified value.</param>
        /// <returns>True, if the map contains the value. False otherwise.</returns>
        public bool ContainsValue(object value)
        {
            // Same null and reference rule as ContainsKey, applied to the single value.
            if (value == val)
                return true;
            return (value != null) && value.Equals(val);
        }

        /// <summary>
        /// Returns a set containing keys and values of the map.
        /// Each element of the set is a class derived from the MapEntry.
        /// (Java's Map.Entry).
        /// </summary>
        /// <returns>Set of map entries.</returns>
        public Set EntrySet()
        {
            // A fresh set is built on each call, holding one entry made of this key and value.
            return new SingletonEntrySet(key, val);
        }

        /// <summary>
        /// Returns a set containing all keys of the map.
        /// </summary>
        /// <returns>Set of keys.</returns>
        public Set KeySet()
        {
            return new SingletonSet(key);
        }

        /// <summary>
        /// Returns value for the specified key.
        /// <para>
        /// Note: Dictionary of Java allowed null values in <see cref="Get"/> and <see cref="ContainsValue"/>,
        /// But .NET framework does not, so guard against that.
        /// </para>
        /// </summary>
        /// <param name="key">Specified key to lookup.</param>
        /// <returns>Value for the specified key. Null, if not found.</returns>
        public object Get(object key)
        {
            // A null key matches only a null stored key. Every miss returns null, which cannot be
            // told apart from a stored null value.
            if (key == this.key)
                return val;
            if ((key != null) && key.Equals(this.key))
                return val;
            return null;
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="key">Not used.</param>
        /// <param name="val">Not used.</param>
        public object Put(object key, object val)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton map is immutable");
        }

        /// <summary>
        /// Returns number of elements in the list. Always 1.
        /// </summary>
        public int Size()
        {
            // Fixed at 1; this matches Count.
            return 1;
        }

        /// <summary>
        /// Collection is never empty - always returns false.
        /// </summary>
        public bool IsEmpty()
        {
            return false;
        }

        /// <summary>
        /// Returns set of values of the map.
        /// </summary>
        public Collection Values()
        {
            return new SingletonSet(val);
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="key">Not used.</param>
        public object Remove(object key)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton map is immutable");
        }
        
        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        public void Clear()
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton map is immutable");
        }

        #region IDictionary implementation

        /// <summary>
        /// Access to a value of the map.
        /// </summary>
        public object this[object key]
        {
            get
            {
                // Same lookup rule as Get; the indexer never throws on a miss.
                if (key == this.key)
                    return val;
                if ((key != null) && key.Equals(this.key))
                    return val;
                return null;
            }
            set
            {
                throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton map is immutable");
            }
        }

        /// <summary>
        /// Copies map entries to the specified array, from the specified index up.
        /// </summary>
        /// <param name="array">Specified array to which to copy.</param>
        /// <param name="index">Specified index of the first element to copy to.</param>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // A single slot is required at index, so index == array.Length - 1 is the last valid
            // position.
            if (array.Length - index < this.Count)
                throw new System.ArgumentException("Index out of counts");

            // This test comes after the length check, so a negative index always passes that check
            // first.
            if (index < 0)
                throw new System.ArgumentException("Argument is less than zero");

            // Stores a DictionaryEntry, as IDictionary.CopyTo callers expect, rather than a
            // MapEntry.
            array.SetValue(new DictionaryEntry(key, val), index);
        }

        /// <summary>
        /// Returns 1 - the number of elements in the singleton map.
        /// </summary>
        public int Count
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns a reference to itself, since it is immutable.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            // A new instance is never shared with other locks, so locking on itself is enough.
            get { return this; }
        }

        /// <summary>
        /// Indicates if the access to the collection is synchronized in thread-safe mode.
        /// Always false.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an enumerator for the map values.
        /// </summary>
        /// <returns>An enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            // Yields DictionaryEntry items, so foreach over this map sees DictionaryEntry values
            // rather than MapEntry values.
            return new SingletonMapEnumerator(key, val);
        }

        /// <summary>
        /// Indicates if the specified key is contained in the map.
        /// </summary>
        /// <param name="key">Specified key.</param>
        /// <returns>True, if the key is contained in the map. False otherwise.</returns>
        bool System.Collections.IDictionary.Contains(object key)
        {
            if (key == this.key)
                return true;
            return (key != null) && key.Equals(this.key);
        }

        /// <summary>
        /// Always throws the NotSupportedException.
        /// </summary>
        /// <param name="key">Not used.</param>
        /// <param name="value">Not used</param>
        void System.Collections.IDictionary.Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the dictionary enumerator.
        /// </summary>
        /// <returns>The dictionary enumerator.</returns>
        IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
        {
            // Same enumerator as the public GetEnumerator; a new one is made on each call.
            return new SingletonMapEnumerator(key, val);
        }

        /// <summary>
        /// Always throws the NotSupportedException.
        /// </summary>
        /// <param name="key">Not used.</param>
        void System.Collections.IDictionary.Remove(object key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a set containing all keys of the map.
        /// </summary>
        ICollection System.Collections.IDictionary.Keys
        {
            get { return new SingletonSet(key); }
        }

        /// <summary>
        /// Returns a collection containing all values of the map.
        /// </summary>
        ICollection System.Collections.IDictionary.Values
        {
            // The values are returned as a set; with one element this makes no difference.
            get { return new SingletonSet(val); }
        }

        /// <summary>
        /// Indicates if the map is read-only. Singleton map is always read-only, since it cannot be changed.
        /// </summary>
        bool System.Collections.IDictionary.IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if the map is of fixed size. Singleton map is always of fixed size (of exactly 1 element).
        /// </summary>
        bool System.Collections.IDictionary.IsFixedSize
        {
            get { return true; }
        }
        #endregion

        #region utilities
        public override string ToString()
        {
            // Output has the form {entry}, using the entry's own ToString.
            StringBuffer sb = new StringBuffer();
            Set set = EntrySet();
            Iterator i = set.Iterator();
            sb.Append('{');
            while (i.HasNext())
            {
                MapEntry e = (MapEntry)i.Next();
                sb.Append(e);
                if (i.HasNext())
                    sb.Append(", ");
            }
            sb.Append('}');
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            // Any map of size 1 holding an equal key and value compares equal, whatever its class.
            if (obj == this)
                return true;
            if (!(obj is Map))
                return false;

            Map other = obj as Map;
            // The size is checked first, so ContainsAll only ever sees one entry from the other
            // map.
            if (other.Size() != 1)
                return false;

            // Relies on SingletonEntrySet.Contains matching any MapEntry by key and value.
            return EntrySet().ContainsAll(other.EntrySet());
        }

        public override int GetHashCode()
        {
            // Sum of the entry hashes. With one entry this is that entry's hash, in line with
            // other Map implementations that sum entry hashes.
            int result = 0;

            foreach (MapEntry entry in EntrySet())
            {
                result += entry.GetHashCode();
            }

            return result;
        }
        #endregion
    }
}
