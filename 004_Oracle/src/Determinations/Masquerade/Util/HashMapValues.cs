/*
 * Exposes the values of a Map as a Masquerade Collection view that holds no copy of its own, so
 * every query, removal and enumeration acts directly on the wrapped map. Both add methods throw
 * UnsupportedOperationException. Enumeration is handed to HashMapValuesIterator and
 * HashMapValuesEnumerator, each built over the same map.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    class HashMapValues : Collection
    {
        #region Instance variables and constructors

        /// <summary>
        /// The backing map; each call reads or changes it as it stands at that moment.
        /// </summary>
        private readonly Map map;

        public HashMapValues(Map map)
        {
            this.map = map;
        }

        #endregion

        #region Methods

        public void Clear()
        {
            // Clearing the view clears the whole map, keys included.
            map.Clear();
        }

        public bool Contains(Object o)
        {
            return map.ContainsValue(o);
        }

        public bool ContainsAll(ICollection collection)
        {
            // A null collection raises a NullReferenceException here, which is rethrown as
            // NullPointerException; an empty collection yields true.
            try
            {
                foreach (Object o in collection)
                    if (!Contains(o))
                        return false;
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            return true;
        }

        public bool IsEmpty()
        {
            return map.IsEmpty();
        }

        public Iterator Iterator()
        {
            return new HashMapValuesIterator(map);
        }

        public bool Add(object o)
        {
            throw new UnsupportedOperationException();
        }

        public bool AddAll(ICollection collection)
        {
            throw new UnsupportedOperationException();
        }

        /// <summary>
        /// Removes only the entry holding the first matching value in map enumeration order; other
        /// entries with an equal value stay. A null argument matches null values, and any other
        /// argument is compared with o.Equals.
        /// </summary>
        public bool Remove(Object o)
        {
            Object key = null;
            bool remove = false;

            if (o == null)
            {
                foreach (DictionaryEntry entry in map)
                {
                    if (entry.Value == null)
                    {
                        key = entry.Key;
                        remove = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (DictionaryEntry entry in map)
                {
                    if (o.Equals(entry.Value))
                    {
                        key = entry.Key;
                        remove = true;
                        break;
                    }
                }
            }

            // The key is removed only after the loop has ended, so the map is not changed while it
            // is being enumerated.
            if (remove)
            {
                map.Remove(key);
            }
            return remove;
        }

        public bool RemoveAll(ICollection collection)
        {
            try
            {
                bool changed = false;
                // Each element removes every matching entry.
                foreach (Object o in collection)
                    while (Remove(o))
                        changed = true;
                // For example, values {a, a, b} and collection {a} remove both a entries and
                // return true; a collection with no matching value returns false.
                return changed;
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public int Size()
        {
            return map.Size();
        }

        public Object[] ToArray()
        {
            // The array is sized from Size() before Values() is enumerated, so both must agree for
            // every slot to be filled.
            int size = map.Size(), index = 0;
            Object[] array = new Object[size];

            foreach (object entry in map.Values())
            {
                array[index] = entry;
                index++;
            }

            return array;
        }

        public Object[] ToArray(Object[] a) {
            int size = map.Size(), index = 0;
            // The caller's array is reused when it has room for every value, and any slots past
            // the values keep their old contents; a shorter array is replaced by a new Object
            // array of exactly size.
            Object[] array =  a.Length >= size ? a : new Object[size];

            foreach (object entry in map.Values())
            {
                array[index] = entry;
                index++;
            }

            return array;
        }

        #endregion

        #region Masquerade Collection Methods

        void System.Collections.ICollection.CopyTo(System.Array array, int index) {
            // Room is checked before the sign of index; a negative index passes this test and is
            // caught by the next one. For example, Length 5, index 2 and Count 4 fail here because
            // only 3 slots remain.
            if (array.Length - index < this.Count)
            {
                throw new System.ArgumentException("Index out of counts");
            }
            if (index < 0)
            {
                throw new System.ArgumentException("Argument is less than zero");
            }

            int i = index;

            foreach (DictionaryEntry entry in this.map)
            {
                array.SetValue(entry.Value, i);
                i++;
            }
        }

        public int Count
        {
            get { return map.Count; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return map.SyncRoot; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return map.IsSynchronized; }
        }

        #endregion


        #region Masquerade Enumerable Methods

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new HashMapValuesEnumerator((System.Collections.IDictionaryEnumerator)map.GetEnumerator());
        }

        #endregion
    }
}
