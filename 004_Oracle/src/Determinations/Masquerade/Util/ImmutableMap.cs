/*
 * A read-only view over another Map, held by reference. Map-side reads forward to it, and
 * EntrySet, KeySet and Values are wrapped again so those views refuse changes too. Every write
 * throws. The IDictionary members use the wrapped map's own IDictionary implementation when it has
 * one and fall back to the Map methods otherwise. Equality, hashing and text come from the wrapped
 * map.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oracle.Determinations.Masquerade.Util
{
    class ImmutableMap : Map, System.Collections.IDictionary
    {
        /// <summary>
        /// Every read goes to this map; no method here changes it.
        /// </summary>
        private readonly Map mutableMap;

        public ImmutableMap(Map mutableMap)
        {
            this.mutableMap = mutableMap;
        }

        public bool ContainsKey(object o)
        {
            return mutableMap.ContainsKey(o);
        }

        public bool ContainsValue(object o)
        {
            return mutableMap.ContainsValue(o);
        }

        public Set EntrySet()
        {
            // ImmutableSet refuses Add, Remove and Clear, so the entry set cannot be used to
            // change the wrapped map.
            return new ImmutableSet(mutableMap.EntrySet());
        }

        public Set KeySet()
        {
            return new ImmutableSet(mutableMap.KeySet());
        }

        public object Get(object o)
        {
            return mutableMap.Get(o);
        }

        public object Put(object key, object val)
        {
            throw new UnsupportedOperationException();
        }

        public int Size()
        {
            return mutableMap.Size();
        }

        public bool IsEmpty()
        {
            return mutableMap.IsEmpty();
        }

        public Collection Values()
        {
            // The values form a Collection rather than a Set, so they get the ImmutableCollection
            // wrapper instead of ImmutableSet.
            return new ImmutableCollection(mutableMap.Values());
        }

        public object Remove(object o)
        {
            throw new UnsupportedOperationException();
        }

        public void Clear()
        {
            throw new UnsupportedOperationException();
        }

        public object this[object key]
        {
            get
            {
                // Reading forwards to the wrapped map's indexer, so what a missing key gives
                // depends on that map.
                return mutableMap[key];
            }
            set
            {
                throw new UnsupportedOperationException();
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return mutableMap.IsSynchronized;
            }
        }

        public int Count
        {
            get
            {
                return mutableMap.Count;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            mutableMap.CopyTo(array, index);
        }

        object ICollection.SyncRoot
        {
            get
            {
                return mutableMap.SyncRoot;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mutableMap.GetEnumerator();
        }

        bool IDictionary.Contains(object key)
        {
            // Both branches test keys: the wrapped map's own IDictionary.Contains when it has one,
            // otherwise Map.ContainsKey.
            if (mutableMap is IDictionary)
            {
                return (mutableMap as IDictionary).Contains(key);
            }
            return mutableMap.ContainsKey(key);
        }

        void IDictionary.Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            if (mutableMap is IDictionary)
            {
                return (mutableMap as IDictionary).GetEnumerator();
            }
            // In the fallback the enumerator must itself implement IDictionaryEnumerator, or the
            // cast throws InvalidCastException.
            return (IDictionaryEnumerator)mutableMap.GetEnumerator();
        }

        void IDictionary.Remove(object key)
        {
            throw new NotSupportedException();
        }

        ICollection IDictionary.Keys
        {
            get
            {
                if (mutableMap is IDictionary)
                {
                    return (mutableMap as IDictionary).Keys;
                }
                return mutableMap.KeySet();
            }
        }

        ICollection IDictionary.Values
        {
            get
            {
                if (mutableMap is IDictionary)
                {
                    return (mutableMap as IDictionary).Values;
                }
                return mutableMap.Values();
            }
        }

        bool IDictionary.IsReadOnly
        {
            get
            {
                // Always true, since IDictionary Add and Remove, the setter and Clear all throw on
                // this view.
                return true;
            }
        }

        bool IDictionary.IsFixedSize
        {
            get
            {
                // True only when the wrapped map is an IDictionary that reports a fixed size;
                // otherwise false even though additions are refused here.
                return mutableMap is IDictionary && (mutableMap as IDictionary).IsFixedSize;
            }
        }

        public override string ToString()
        {
            return mutableMap.ToString();
        }

        public override bool Equals(object obj)
        {
            return mutableMap.Equals(obj);
        }

        public override int GetHashCode()
        {
            return mutableMap.GetHashCode();
        }
    }
}
