/*
 * A map with no entries, usable through both the Map interface and IDictionary. Every lookup
 * answers null or false, and key and entry views are the shared EMPTY_SET. Values come back as
 * EMPTY_LIST on the Map side and as EMPTY_SET on the IDictionary side. Put, the indexer setter,
 * and IDictionary Add and Remove throw, while Map-side Remove and Clear do nothing.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oracle.Determinations.Masquerade.Util
{
    class EmptyMap : Map, System.Collections.IDictionary
    {
        public bool ContainsKey(object key)
        {
            return false;
        }

        public bool ContainsValue(object value)
        {
            return false;
        }

        public Set EntrySet()
        {
            return Collections.EMPTY_SET;
        }

        public Set KeySet()
        {
            return Collections.EMPTY_SET;
        }

        /// <summary>
        /// Every key, null included, reads as absent, so the result is null.
        /// </summary>
        public object Get(object key)
        {
            return null;
        }

        public object Put(object key, object val)
        {
            throw new UnsupportedOperationException();
        }

        public int Size()
        {
            return 0;
        }

        public bool IsEmpty()
        {
            return true;
        }

        public Collection Values()
        {
            return Collections.EMPTY_LIST;
        }

        /// <summary>
        /// There is no entry to take out, so nothing changes and null comes back as the old value.
        /// </summary>
        public object Remove(object key)
        {
            return null;
        }

        public void Clear()
        {
            return;
        }

        public object this[object key]
        {
            get
            {
                return null;
            }
            set
            {
                throw new UnsupportedOperationException();
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
        }

        public int Count
        {
            get
            {
                return 0;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Collections.EMPTY_ENUMERATOR;
        }

        bool IDictionary.Contains(object key)
        {
            return false;
        }

        void IDictionary.Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The same shared enumerator also answers the plain GetEnumerator above, so one object
        /// covers both kinds of enumeration.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return Collections.EMPTY_ENUMERATOR;
        }

        void IDictionary.Remove(object key)
        {
            throw new NotSupportedException();
        }

        ICollection IDictionary.Keys
        {
            get
            {
                return Collections.EMPTY_SET;
            }
        }

        ICollection IDictionary.Values
        {
            get
            {
                return Collections.EMPTY_SET;
            }
        }

        bool IDictionary.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        bool IDictionary.IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            return "{}";
        }

        /// <summary>
        /// After the reference check, any Map that reports itself empty counts as equal, whatever
        /// its class.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (!(obj is Map))
            {
                return false;
            }
            Map other = (Map)obj;
            return other.IsEmpty();
        }

        /// <summary>
        /// A constant, so every instance hashes alike; EmptySet also uses 0, while EmptyList uses
        /// 1.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
