/*
 * A read-only view over another List, held by reference and not copied. Reads go straight to the
 * wrapped list, so changes made through that list show up here, and every change method throws.
 * Iterators are wrapped in ImmutableIterator and sublists in a new ImmutableList, so they stay
 * read-only as well. Equality, hashing and text all come from the wrapped list.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Determinations.Masquerade.Util
{
    class ImmutableList : List, System.Collections.IList
    {
        /// <summary>
        /// The only source of contents; every read goes to it and no method here writes to it.
        /// </summary>
        private readonly List mutableList;

        internal ImmutableList(List list)
        {
            mutableList = list;
        }

        /// <summary>
        /// Lets code in the same assembly reach the writable list behind the view.
        /// </summary>
        internal List _MutableList
        {
            get
            {
                return mutableList;
            }
        }

        public object Get(int i)
        {
            return mutableList.Get(i);
        }

        public int IndexOf(object o)
        {
            return mutableList.IndexOf(o);
        }

        public object Remove(int index)
        {
            throw new UnsupportedOperationException();
        }

        public object Set(int index, object o)
        {
            throw new UnsupportedOperationException();
        }

        public List SubList(int fromIndex, int toIndex)
        {
            // The wrapped list does the bounds checking and builds the range, and the result is
            // wrapped again so the sublist refuses changes too.
            return new ImmutableList(mutableList.SubList(fromIndex, toIndex));
        }

        public void Add(int index, object item)
        {
            throw new UnsupportedOperationException();
        }

        public object this[int index]
        {
            get
            {
                return mutableList[index];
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
            throw new UnsupportedOperationException();
        }

        public bool Contains(object o)
        {
            return mutableList.Contains(o);
        }

        public bool ContainsAll(ICollection collection)
        {
            return mutableList.ContainsAll(collection);
        }

        public bool IsEmpty()
        {
            return mutableList.IsEmpty();
        }

        public Iterator Iterator()
        {
            // Wrapping the iterator stops Remove from reaching the wrapped list.
            return new ImmutableIterator(mutableList.Iterator());
        }

        public bool Remove(object o)
        {
            throw new UnsupportedOperationException();
        }

        public bool RemoveAll(ICollection collection)
        {
            throw new UnsupportedOperationException();
        }

        public int Size()
        {
            return mutableList.Size();
        }

        public object[] ToArray()
        {
            return mutableList.ToArray();
        }

        public object[] ToArray(object[] objects)
        {
            return mutableList.ToArray(objects);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            mutableList.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return mutableList.Count;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return mutableList.SyncRoot;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return mutableList.IsSynchronized;
            }
        }

        /// <summary>
        /// The wrapped list's own enumerator is returned without a wrapper; the non-generic
        /// IEnumerator has no member that removes elements.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return mutableList.GetEnumerator();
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
        /// Always true here, whatever the wrapped list allows, because every IList change method on
        /// this view throws.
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
                // True only when the wrapped list is an IList that reports a fixed size. Otherwise
                // it is false even though adds are refused here; IsReadOnly is the flag that
                // signals that.
                return mutableList is IList && (mutableList as IList).IsFixedSize;
            }
        }

        public override string ToString()
        {
            return mutableList.ToString();
        }

        public override bool Equals(object obj)
        {
            // Forwards to the wrapped list, so comparing the view with the list it wraps gives
            // whatever that list's Equals gives for itself.
            return mutableList.Equals(obj);
        }

        public override int GetHashCode()
        {
            return mutableList.GetHashCode();
        }
    }
}
