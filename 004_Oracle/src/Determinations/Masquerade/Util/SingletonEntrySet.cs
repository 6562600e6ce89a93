using System;
using System.Collections.Generic;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Class for a immutable set with one element.
    /// </summary>
    class SingletonEntrySet : Set
    {
        /// <summary>
        /// Stores the raw key and value; a new entry object is built each time one is handed out.
        /// </summary>
        private readonly object key;
        private readonly object val;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SingletonEntrySet(object key, object val)
        {
            this.key = key;
            this.val = val;
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        public void Clear()
        {
            //Singleton collection is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton entry set is immutable");
        }

        /// <summary>
        /// Indicates if the set contains a specified object.
        /// </summary>
        /// <param name="o">Specified object to search for.</param>
        /// <returns>True, if the set contains the specified object. False otherwise.</returns>
        public bool Contains(Object o)
        {
            // Anything that is not a MapEntry, null included, is not contained.
            MapEntry entry = o as MapEntry;
            if (entry == null)
                return false;

            // Null-aware comparison: a null stored key matches only a null entry key.
            bool keyEquals = (key == null) ? entry.GetKey() == null : key.Equals(entry.GetKey());
            // The value is compared the same way as the key; both must match.
            bool valEquals = (val == null) ? entry.GetValue() == null : val.Equals(entry.GetValue());
            
            return keyEquals && valEquals;
        }

        /// <summary>
        /// Indicates if the collection contains all objects of the specified collection.
        /// </summary>
        /// <param name="collection">Specified collection to search for.</param>
        /// <returns>True, if all elements of the specified collection are contained
        /// in the current collection. False otherwise.</returns>
        public bool ContainsAll(System.Collections.ICollection collection)
        {
            // A null collection throws NullReferenceException in foreach, which is reported as
            // NullPointerException.
            try
            {
                foreach (object element in collection)
                {
                    if (!this.Contains(element))
                        return false;
                }
                return true;
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        /// <summary>
        /// Collection has always one element, hence it is never empty - always returns false.
        /// </summary>
        public bool IsEmpty()
        {
            return false;
        }

        /// <summary>
        /// Returns an iterator for the singleton collection.
        /// </summary>
        /// <returns>The iterator.</returns>
        public Iterator Iterator()
        {
            // Each call returns a new iterator positioned before the single entry.
            return new SingletonEntrySetIterator(key, val);
        }
        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="o">Not used.</param>
        public bool Add(object o)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton entry set is immutable");
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="collection">Not used.</param>
        public bool AddAll(System.Collections.ICollection collection)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton entry set is immutable");
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="o">Not used.</param>
        public bool Remove(object o)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton entry set is immutable");
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="collection">Not used.</param>
        public bool RemoveAll(System.Collections.ICollection collection)
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton entry set is immutable");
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
        /// Convert collection to an array.
        /// </summary>
        /// <returns>Collection as an array.</returns>
        public object[] ToArray()
        {
            object[] res = new object[1];
            // Wraps the pair in a HashMapEntry, so callers get a MapEntry rather than a
            // DictionaryEntry.
            res[0] = new HashMapEntry(new DictionaryEntry(key, val));
            return res;
        }

        /// <summary>
        /// Convert collection to an array.
        /// </summary>
        /// <param name="objects">Target array. May be null.</param>
        /// <returns>Collection as an array.</returns>
        public object[] ToArray(object[] objects)
        {
            object[] res;
            // The caller's array is reused when it has room for one element; a null or empty array
            // causes a new one.
            if (objects != null && objects.Length >= 1)
            {
                res = objects;
            }
            else
            {
                res = new object[1];
            }

            res[0] = new HashMapEntry(new DictionaryEntry(key, val));
            
            // Slot 1 is set to null to mark the end, as in Java's toArray(T[]); later slots are
            // left untouched.
            if (res.Length > 1)
                res[1] = null;
            
            return res;
        }

        #region ICollection implementation
        
        /// <summary>
        /// Copies the elements of the <see cref="ICollection"/> to an <see cref="Array"/>, 
        /// starting at a particular <c>Array</c> <paramref name="index"/>.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ICollection"/>. 
        /// The <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // No bounds checks here; Array.SetValue raises its own exceptions for a bad index or
            // element type.
            array.SetValue(new HashMapEntry(new DictionaryEntry(key, val)), index);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection"/>.
        /// </summary>
        /// <value>The number of elements contained in the <c>ICollection</c>.</value>
        public int Count
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ICollection"/>.
        /// </summary>
        /// <value>An object that can be used to synchronize access to the <c>ICollection</c>.</value>
        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread-safe).
        /// </summary>
        /// <value>true if access to the <c>ICollection</c> is synchronized (thread-safe); otherwise, false.</value>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an enumerator for the collection.
        /// </summary>
        /// <returns>An enumerator for the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // Wraps the dictionary enumerator so foreach yields entries, not DictionaryEntry
            // values.
            return new EntrySetEnumerator(new SingletonMapEnumerator(key, val));
        }
        #endregion

        #region object implementation

        /// <summary>
        /// Returns string representation of this class.
        /// </summary>
        /// <returns>String representation of this class.</returns>
        public override string ToString()
        {
            StringBuffer sb = new StringBuffer();
            Iterator i = this.Iterator();
            sb.Append('[');
            while (i.HasNext())
            {
                // The entry's own ToString gives each element's text.
                sb.Append(i.Next());
                if (i.HasNext())
                    sb.Append(", ");
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Returns a hash code value for the object.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            int result = 0;

            Iterator i = this.Iterator();
            while (i.HasNext())
            {
                object o = i.Next();
                // Null elements add 0; the only element here is never null.
                if (o != null)
                    result += o.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Compares specified object with this collection for equality.
        /// </summary>
        /// <param name="obj">Specified object to compare to.</param>
        /// <returns>True, if the objects are equal. False otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            if (!(obj is Set))
                return false;

            Set other = obj as Set;
            // Only a one-element set can be equal, and ContainsAll then checks that element by key
            // and value.
            if (other.Size() != 1)
                return false;

            return this.ContainsAll(other);
        }
        #endregion
    }
}
