/*
 * A set with no elements. Queries answer as an empty set would, Add and AddAll throw
 * UnsupportedOperationException, and Remove, RemoveAll and Clear do nothing. Iteration goes
 * through the shared EMPTY_ITERATOR and EMPTY_ENUMERATOR in Collections, so an instance keeps no
 * state.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Determinations.Masquerade.Util
{
    class EmptySet : Set
    {
        public bool Add(object o)
        {
            throw new UnsupportedOperationException();
        }

        public bool AddAll(ICollection collection)
        {
            throw new UnsupportedOperationException();
        }

        public void Clear()
        {
        }

        public bool Contains(object o)
        {
            return false;
        }

        /// <summary>
        /// True only for an empty argument, since this set holds nothing to match; a null argument
        /// throws when its Count is read.
        /// </summary>
        public bool ContainsAll(ICollection collection)
        {
            return collection.Count == 0;
        }

        public bool IsEmpty()
        {
            return true;
        }

        public Iterator Iterator()
        {
            return Collections.EMPTY_ITERATOR;
        }

        public bool Remove(object o)
        {
            return false;
        }

        public bool RemoveAll(ICollection collection)
        {
            return false;
        }

        public int Size()
        {
            return 0;
        }

        public object[] ToArray()
        {
            return new object[0];
        }

        /// <summary>
        /// The given array is returned with nothing written into it, because there are no elements
        /// to copy.
        /// </summary>
        public object[] ToArray(object[] a)
        {
            return a;
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// No elements exist, so the target array is left untouched.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Collections.EMPTY_ENUMERATOR;
        }

        public override string ToString()
        {
            return "[]";
        }

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// After the reference check, any Set that reports itself empty counts as equal, whatever
        /// its class.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (!(obj is Set))
            {
                return false;
            }
            Set that = (Set)obj;
            return that.IsEmpty();
        }
    }
}
