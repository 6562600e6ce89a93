using System;
using System.Collections.Generic;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Read-only singleton set implementation
    /// </summary>
    class SingletonSet : Set
    {
        private readonly object m_Value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="obj">The single element of the set.</param>
        public SingletonSet(object obj)
        {
            m_Value = obj;
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public void Clear()
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Contains
        /// </summary>
        /// <param name="o">Object to search for.</param>
        /// <returns>True, if the set contains the object. False otherwise.</returns>
        public bool Contains(Object o)
        {
            // A null argument matches only a null element; otherwise the argument's Equals
            // decides.
            if (o == null)
                return m_Value == null;
            else
                return o.Equals(m_Value);
        }

        /// <summary>
        /// Contains all
        /// </summary>
        /// <param name="collection">Collection to search for.</param>
        /// <returns>True, if all elements are contained in the set. False otherwise.</returns>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">If the collection is null</exception>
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
                throw new Lang.NullPointerException(e.Message, e);
            }
        }

        /// <summary>
        /// Is empty - always returns false
        /// </summary>
        /// <returns>false</returns>
        public bool IsEmpty()
        {
            return false;
        }

        /// <summary>
        /// Iterator
        /// </summary>
        /// <returns>Iterator</returns>
        public Iterator Iterator()
        {
            // Each call gives an independent iterator over the single element.
            return new SingletonIterator(m_Value);
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public bool Add(Object o)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public bool AddAll(System.Collections.ICollection collection)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public bool Remove(Object o)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public bool RemoveAll(System.Collections.ICollection collection)
        {
            throw new Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Gets the count of elements in the list - always 1
        /// </summary>
        /// <returns>1</returns>
        public int Size()
        {
            return 1;
        }

        /// <summary>
        /// ToArray
        /// </summary>
        /// <returns>Array holding the single element.</returns>
        public object[] ToArray()
        {
            object[] result = new object[1];
            result[0] = m_Value;
            return result;
        }

        /// <summary>
        /// ToArray 
        /// </summary>
        /// <param name="objects">Target array. May be null.</param>
        /// <returns>Array holding the single element.</returns>
        public object[] ToArray(object[] objects)
        {
            object[] result;
            // The caller's array is reused when it holds at least one slot; otherwise a one-slot
            // array is created.
            if (objects != null && objects.Length >= 1)
            {
                result = objects;
            }
            else
            {
                result = new object[1];
            }

            result[0] = m_Value;
            // The slot after the element is set to null, marking the end for callers of a larger
            // array.
            if (result.Length > 1)
            {
                result[1] = null;
            }
            return result;
        }

        #region ICollection implementation
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // No bounds checks; Array.SetValue raises its own exceptions for a bad index or type.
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
            // Independent enumerator per call, starting before the element.
            return new SingletonEnumerator(m_Value);
        }
        #endregion

        #region object implementation
        public override string ToString()
        {
            StringBuffer sb = new StringBuffer();
            sb.Append('[');
            // A null element prints as empty between the brackets.
            sb.Append(m_Value);
            sb.Append(']');
            return sb.ToString();
        }

        public override int GetHashCode()
        {
            // The hash of a one-element set equals its element's hash, with null counting as 0, so
            // it matches other sets that sum element hashes.
            if (m_Value == null)
                return 0;
            else
                return m_Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            if (!(obj is Set))
                return false;

            Set other = obj as Set;
            // Sizes must match first; ContainsAll alone would also accept other sets whose
            // elements are all equal to this one.
            if (other.Size() != 1)
                return false;

            return this.ContainsAll(other);
        }
        #endregion
    }
}
