/*
 * A list with no elements, usable through both the List interface and System.Collections.IList.
 * Queries answer as an empty list would, and index lookups throw IndexOutOfBoundsException. Adding
 * or replacing throws UnsupportedOperationException on the List side and NotSupportedException on
 * the IList side. List-side removal and Clear change nothing, and iteration uses the shared
 * EMPTY_ITERATOR and EMPTY_ENUMERATOR from Collections, so no instance holds any state.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Determinations.Masquerade.Util
{
    class EmptyList : List, System.Collections.IList
    {
        public void Add(int index, object item)
        {
            throw new UnsupportedOperationException();
        }

        public object Get(int i)
        {
            throw new IndexOutOfBoundsException();
        }

        public int IndexOf(object o)
        {
            return -1;
        }

        public object Remove(int index)
        {
            // Nothing is stored at any index, so the result is null instead of an error.
            return null;
        }

        public object Set(int index, object o)
        {
            throw new IndexOutOfBoundsException();
        }

        /// <summary>
        /// An empty list has no position after 0, so a positive fromIndex throws. Otherwise the
        /// list returns itself rather than building a separate view.
        /// </summary>
        public List SubList(int fromIndex, int toIndex)
        {
            if (fromIndex > 0)
            {
                throw new IndexOutOfBoundsException();
            }
            return this;
        }

        public object this[int index]
        {
            get
            {
                throw new IndexOutOfBoundsException();
            }
            set
            {
                throw new UnsupportedOperationException();
            }
        }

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
        /// True only when the argument is empty, since this list holds nothing to match; a null
        /// argument throws when its Count is read.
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

        public object[] ToArray(object[] objects)
        {
            // The caller's array is handed back without anything written into it, because there
            // are no elements to copy.
            return objects;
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
        /// With no elements there is nothing to write, so the target array is left as it was.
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

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both IList flags report true, so IList callers can tell in advance that no change will
        /// succeed.
        /// </summary>
        bool IList.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            return "[]";
        }

        /// <summary>
        /// Equal to any List that reports itself empty, whatever its class, so the comparison is by
        /// content and not by type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is List))
            {
                return false;
            }
            List list = (List)obj;
            return list.IsEmpty();
        }

        public override int GetHashCode()
        {
            // A constant shared by every instance; EmptyMap and EmptySet use 0 instead.
            return 1;
        }
    }
}
