/*
 * Base for collections in which subclasses supply Add, Iterator, Clear and Size, and the other
 * operations are built on those. Membership tests, removal and array copies walk the iterator,
 * Count and IsEmpty read Size, and the bulk operations loop over the single-element ones. It also
 * adapts the type to System.Collections.ICollection and turns NullReferenceException and
 * ArgumentException into the Masquerade NullPointerException and IndexOutOfBoundsException. Remove
 * and RemoveAll work only if the subclass iterator supports Remove.
 */
using System;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary> A partial implementation of the Collection interface.
    /// 
    /// </summary>
    public abstract class AbstractCollection : Collection
    {
        public abstract bool Add(Object o);

        public abstract Iterator Iterator();

        public abstract void Clear();

        public abstract int Size();

        /// <summary>
        /// Returns true if at least one Add call reported a change; a null collection, or a
        /// NullReferenceException raised inside Add, surfaces as NullPointerException.
        /// </summary>
        public virtual bool AddAll(System.Collections.ICollection collection)
        {
            try
            {
                bool modified = false;
                foreach (Object o in collection)
                {
                    if (Add(o))
                    {
                        modified = true;
                    }
                }
                return modified;
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public virtual bool Contains(Object o)
        {
            Iterator it = Iterator();
            // A null argument is matched by reference against null elements, because Equals cannot
            // be called on it; otherwise the argument's own Equals decides.
            if (o == null)
            {
                while (it.HasNext())
                    if (it.Next() == null)
                        return true;
            }
            else
            {
                while (it.HasNext())
                    if (o.Equals(it.Next()))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first missing element, and an empty argument gives true.
        /// </summary>
        public virtual bool ContainsAll(System.Collections.ICollection collection)
        {
            try
            {
                foreach (Object o in collection)
                {
                    if (!Contains(o))
                        return false;
                }
                return true;
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public virtual bool IsEmpty()
        {
            return (Size() == 0);
        }

        /// <summary>
        /// Only the first match is removed, through the iterator's Remove right after Next returned
        /// that element.
        /// </summary>
        public virtual bool Remove(Object o)
        {
            Iterator it = Iterator();
            if (o == null)
            {
                while (it.HasNext())
                {
                    if (it.Next() == null)
                    {
                        it.Remove();
                        return true;
                    }
                }
            }
            else
            {
                while (it.HasNext())
                {
                    if (o.Equals(it.Next()))
                    {
                        it.Remove();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every element that the argument holds, including repeats.
        /// </summary>
        public virtual bool RemoveAll(System.Collections.ICollection collection)
        {
            try
            {
                bool modified = false;
                foreach (Object o in collection)
                {
                    // Each Remove call starts a new iteration from the beginning, so an element
                    // that appears several times costs one scan per copy plus a final unsuccessful
                    // scan.
                    while (Remove(o))
                    {
                        modified = true;
                    }
                }
                return modified;
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public virtual Object[] ToArray()
        {
            // The array is sized from Size() before iterating, so the iterator must yield exactly
            // that many elements.
            Object[] result = new System.Object[Size()];
            Iterator e = Iterator();
            for (int i = 0; e.HasNext(); i++)
                result[i] = e.Next();
            return result;
        }

        public virtual Object[] ToArray(Object[] a)
        {
            int size = Size();
            // The caller's array is reused when it has room, and a new one of exactly Size() is
            // made otherwise or when the argument is null; slots past the copied elements keep
            // their old values.
            System.Object[] result = (a != null && (a.Length >= size))?a:new System.Object[size];
            Iterator e = Iterator();
            for (int i = 0; e.HasNext(); i++)
                result[i] = e.Next();
            return result;
        }
        #region System.Collections.ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            try
            {
                // Checks the start index and that the array has room for Count elements from
                // there; for example, a length-5 array with index 3 takes at most 2 elements.
                if (index < 0 || array.Length - index < Count)
                    throw new ArgumentOutOfRangeException(String.Format("Index {0} out of range for array copy", index));
                int i = index;
                foreach (Object o in this)
                    array.SetValue(o, i++);
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (System.ArgumentException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
            }
        }

        public virtual int Count
        {
            get { return Size(); }
        }

        object System.Collections.ICollection.SyncRoot
        {
            // The collection itself is the lock object, and IsSynchronized reports false, so
            // callers must do their own locking.
            get { return this; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        #endregion

        #region System.Collections.IEnumerable Members

        /// <summary>
        /// <see cref="BCL.System.Collections.ICollection.GetEnumerator"/>
        /// </summary>
        /// <returns><see cref="BCL.System.Collections.ICollection.GetEnumerator"/></returns>
        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return new CollectionEnumerator(this);
        }

        #endregion

        /// <summary>
        /// Produces "[a, b, c]" from each element's string form, or "[]" when the collection is
        /// empty.
        /// </summary>
        public override String ToString()
        {
            StringBuffer result = new StringBuffer();
            Iterator it = this.Iterator();
            result.Append('[');
            while (it.HasNext())
            {
                result.Append(it.Next());
                if (it.HasNext())
                {
                    result.Append(", ");
                }
            }
            result.Append(']');
            return result.ToString();
        }
    }
}
