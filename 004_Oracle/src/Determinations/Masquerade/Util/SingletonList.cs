/*
 * Holds one element as a read-only list that serves both the package's List contract and
 * System.Collections.IList. Reads such as Get, the indexer, IndexOf, Contains and ToArray answer
 * from the single m_Value field. Iteration is handed to a new SingletonIterator or
 * SingletonEnumerator on each call, so separate traversals never share a position. Members that
 * would change the contents throw: the List-style ones throw the package's
 * UnsupportedOperationException, and the explicit IList ones throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Singleton list implementation
    /// </summary>
    class SingletonList : List, System.Collections.IList
    {
        /// <summary>
        /// Set once by the constructor and never changed; it may be null, and every comparison
        /// below handles that case.
        /// </summary>
        private readonly object m_Value;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="obj">The single element of the list.</param>
        public SingletonList(object obj)
        {
            m_Value = obj;
        }
        
        /// <summary>
        /// Add at index - not supported (read-only list)
        /// </summary>
        /// <param name="index">Not used.</param>
        /// <param name="item">Not used.</param>
        /// <exception cref="UnsupportedOperationException">Always</exception>
        public void Add(int index, object item)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Returns element at the specified position
        /// </summary>
        /// <param name="i">Position of the element.</param>
        /// <returns>The element at the position.</returns>
        /// <exception cref="IndexOutOfBoundsException">If the index is not 0</exception>
        public object Get(int i)
        {
            // Only index 0 exists; any other value, negative or larger, throws, e.g. Get(1)
            // reports index 1 out of range.
            if (i == 0)
            {
                return m_Value;
            }
            else
            {
                throw new Lang.IndexOutOfBoundsException(String.Format("Index {0} out of range for a singleton list", i));
            }
        }

        /// <summary>
        /// IndexOf
        /// </summary>
        /// <param name="o">Object to search for.</param>
        /// <returns>0, if the list contains the object. -1 otherwise.</returns>
        public int IndexOf(Object o)
        {
            // A null argument cannot call Equals, so it matches only a null element, giving 0 or
            // -1.
            if (o == null)
            {
                if (m_Value != null)
                    return -1;
                else
                    return 0;
            }

            // Equality is decided by the argument's Equals, not the stored value's.
            if (!o.Equals(m_Value))
                return -1;
            else
                return 0;
        }
        /// <summary>
        /// Remove an element - not supported (read-only array)
        /// </summary>
        /// <param name="index">Not used.</param>
        /// <exception cref="UnsupportedOperationException">Always</exception>
        public object Remove(int index)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Set - not supported (read-only array)
        /// </summary>
        /// <param name="index">Not used.</param>
        /// <param name="o">Not used.</param>
        /// <exception cref="UnsupportedOperationException">Always</exception>
        public object Set(int index, object o)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Returns sublist ranging from fromIndex (inclusive) to toIndex (exclusive).
        /// </summary>
        /// <param name="fromIndex">First index, inclusive.</param>
        /// <param name="toIndex">Last index, exclusive.</param>
        /// <returns>The sublist.</returns>
        /// <exception cref="IndexOutOfBoundsException">If the indexes are not within the bounds of this array</exception>
        public List SubList(int fromIndex, int toIndex)
        {
            // Span length is checked first: any empty or reversed range returns the shared empty
            // list without checking bounds, so SubList(3, 3) and SubList(5, 2) both give
            // EMPTY_LIST.
            int size = toIndex - fromIndex;
            if (size <= 0)
                return Collections.EMPTY_LIST;

            // A non-empty range starting at 0 returns this list itself rather than a copy, e.g.
            // SubList(0, 1).
            if (fromIndex == 0)
                return this;

            // Any other non-empty range, such as SubList(1, 2), throws.
            throw new Lang.IndexOutOfBoundsException(String.Format("Sublist indexes are out of range for a singleton list: {0} - {1}", fromIndex, toIndex));
        }

        #region list implementation
        
        public object this[int index]
        {
            get
            {
                // Unlike Get, an out-of-range index here throws the framework's
                // IndexOutOfRangeException.
                if (index == 0)
                    return m_Value;
                else
                    throw new IndexOutOfRangeException(String.Format("Index {0} is out of range", index));
            }
            set
            {
                throw new Lang.UnsupportedOperationException();
            }
        }

        public bool Add(object o)
        {
            throw new Lang.UnsupportedOperationException();
        }

        public bool AddAll(System.Collections.ICollection collection)
        {
            throw new Lang.UnsupportedOperationException();
        }

        public void Clear()
        {
            throw new Lang.UnsupportedOperationException();
        }

        public bool Contains(object o)
        {
            // Same null-aware test as IndexOf, without the position.
            if (o == null)
                return m_Value == null;
            else
                return o.Equals(m_Value);
        }

        public bool ContainsAll(System.Collections.ICollection collection)
        {
            // An empty collection yields true; a null collection makes foreach throw
            // NullReferenceException, which is rethrown as the package's NullPointerException.
            try
            {
                foreach (Object element in collection)
                {
                    if (!Contains(element))
                        return false;
                }

                return true;
            }
            catch (NullReferenceException e)
            {
                throw new Lang.NullPointerException(e.Message, e);
            }
        }

        public bool IsEmpty()
        {
            return false;
        }

        public Iterator Iterator()
        {
            // Each call gets a fresh iterator, so traversals are independent.
            return new SingletonIterator(m_Value);
        }

        public bool Remove(object o)
        {
            throw new Lang.UnsupportedOperationException();
        }

        public bool RemoveAll(System.Collections.ICollection collection)
        {
            throw new Lang.UnsupportedOperationException();
        }

        public int Size()
        {
            return 1;
        }

        public object[] ToArray()
        {
            object[] result = new object[1];
            result[0] = m_Value;
            return result;
        }

        public object[] ToArray(object[] objects)
        {
            object[] result;
            // A caller array with room is filled in place; otherwise a new one-element array is
            // made, and null is accepted.
            if (objects != null && objects.Length >= 1)
            {
                result = objects;
            }
            else
            {
                result = new object[1];
            }

            result[0] = m_Value;
            // When the array is longer, slot 1 is nulled to mark the end and later slots are left
            // as they were: a three-slot array becomes [value, null, old third].
            if (result.Length > 1)
            {
                result[1] = null;
            }
            return result;
        }

        #endregion

        #region ICollection implementation

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // No bounds check of its own; Array.SetValue throws if index is outside the array.
            array.SetValue(m_Value, index);
        }

        public int Count
        {
            get { return 1; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        public IEnumerator GetEnumerator()
        {
            return new SingletonEnumerator(m_Value);
        }
        #endregion

        #region IList

        /// <summary>
        /// IList mutators throw the framework's NotSupportedException, in line with IsReadOnly and
        /// IsFixedSize being true.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return true; }
        }
        #endregion

        #region object implementation
        public override string ToString()
        {
            return new StringBuffer().Append('[').Append(m_Value).Append(']').ToString();
        }

        public override bool Equals(object obj)
        {
            // Any List of size one with an equal element is equal, whatever its class; the other
            // list's first element is read through its iterator.
            if (!(obj is List))
                return false;

            List list = obj as List;
            if (list.Size() != 1)
                return false;

            Iterator i = list.Iterator();
            object o = i.Next();

            // Equality runs from the stored value's Equals, with null matching only null.
            if (m_Value != null)
            {
                return m_Value.Equals(o);
            }
            else
            {
                return o == null;
            }
        }

        public override int GetHashCode()
        {
            // Hash is 31 plus the element's hash, with null counting as 0: an element hashing to 5
            // gives 36, and a null element gives 31.
            return 31 + (m_Value == null ? 0 : m_Value.GetHashCode());
        }
        #endregion
    }
}
