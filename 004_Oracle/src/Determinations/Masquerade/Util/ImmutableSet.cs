/*
 * A read-only view over another Set, held by reference, so changes made through the wrapped set
 * show up here. Queries, counts, arrays and enumeration are forwarded to it, and Add, AddAll,
 * Remove, RemoveAll and Clear throw UnsupportedOperationException. Iterators are wrapped in
 * ImmutableIterator so their Remove is blocked too.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Oracle.Determinations.Masquerade.Util
{
    class ImmutableSet : Set
    {
        /// <summary>
        /// The only source of contents; no method here writes to it.
        /// </summary>
        private readonly Set mutableSet;

        internal ImmutableSet(Set mutableSet)
        {
            this.mutableSet = mutableSet;
        }

        public bool Add(object o)
        {
            throw new UnsupportedOperationException();
        }

        public bool AddAll(System.Collections.ICollection collection)
        {
            throw new UnsupportedOperationException();
        }

        public void Clear()
        {
            throw new UnsupportedOperationException();
        }

        public bool Contains(object o)
        {
            return mutableSet.Contains(o);
        }

        public bool ContainsAll(System.Collections.ICollection collection)
        {
            return mutableSet.ContainsAll(collection);
        }

        public bool IsEmpty()
        {
            return mutableSet.IsEmpty();
        }

        public Iterator Iterator()
        {
            // Wrapping the iterator stops Remove from reaching the wrapped set.
            return new ImmutableIterator(mutableSet.Iterator());
        }

        public bool Remove(object o)
        {
            throw new UnsupportedOperationException();
        }

        public bool RemoveAll(System.Collections.ICollection collection)
        {
            throw new UnsupportedOperationException();
        }

        public int Size()
        {
            return mutableSet.Size();
        }

        public object[] ToArray()
        {
            return mutableSet.ToArray();
        }

        public object[] ToArray(object[] a)
        {
            return mutableSet.ToArray(a);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return mutableSet.IsSynchronized;
            }
        }

        public int Count
        {
            get
            {
                return mutableSet.Count;
            }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            mutableSet.CopyTo(array, index);
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return mutableSet.SyncRoot;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Returned without a wrapper; the non-generic IEnumerator offers no way to remove
            // elements.
            return mutableSet.GetEnumerator();
        }

        public override string ToString()
        {
            return mutableSet.ToString();
        }

        public override int GetHashCode()
        {
            return mutableSet.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Forwards to the wrapped set, so equality follows that set's rules and a view
            // compared with its own wrapped set gives what that set's Equals gives for itself.
            return mutableSet.Equals(obj);
        }
    }
}
