/*
 * Presents the keys of a Map as a Set view that stores nothing of its own. Contains, Remove,
 * Clear, Size and Count all go straight to the map, so removing a key here removes its entry from
 * the map, and changes made to the map show up here. Adding is not supported. Iteration uses a
 * KeySetIterator over the map, and enumeration wraps the map's dictionary enumerator in a
 * KeySetEnumerator. Equality and hashing follow set rules and do not depend on key order.
 */
using System;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using Map = Oracle.Determinations.Masquerade.Util.Map;
using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;
using UnsupportedOperationException = Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException;

namespace Oracle.Determinations.Masquerade.Util
{

    internal class KeySet:Set
    {
        /// <summary>
        /// The constructor stores the map reference itself, so the view and its owner share one
        /// map.
        /// </summary>
        private readonly Map map;

        public KeySet(Map map)
        {
            this.map = map;
        }

        public bool Add(Object o)
        {
            // Keys can enter only through the map, which also needs a value for each key.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        public bool AddAll(System.Collections.ICollection collection)
        {
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        public bool Contains(Object o)
        {
            return map.ContainsKey(o);
        }

        public bool ContainsAll(System.Collections.ICollection collection)
        {
            try
            {
                foreach (Object o in collection)
                {
                    if (!Contains(o))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.NullReferenceException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
        }

        public void Clear()
        {
            map.Clear();
        }

        public bool IsEmpty()
        {
            return map.IsEmpty();
        }

        public Iterator Iterator()
        {
            return new KeySetIterator(map);
        }

        /// <summary>
        /// Checking ContainsKey first lets the result report whether a key was actually removed.
        /// </summary>
        public bool Remove(Object o)
        {
            if (map.ContainsKey(o))
            {
                map.Remove(o);
                return true;
            }
            return false;
        }

        override public int GetHashCode()
        {
            // Sums the key hashes and skips nulls, so sets with the same keys in any order get the
            // same hash.
            int result = 0;
            Iterator it = Iterator();
            while(it.HasNext())
            {
                Object o = it.Next();
                if(o != null) result += o.GetHashCode();
            }
            return result;
        }

        override public bool Equals(Object obj)
        {
            if(obj == this)
            {
                return true;
            }
            // Another Set is equal when it has the same size and every one of its elements is a
            // key here.
            if(! (obj is Set))
            {
                return false;
            }
            Set oset = obj as  Set;
            if(oset.Size() != Size())
            {
                return false;
            }

            return ContainsAll(oset);
        }

        /// <summary>
        /// Each element is removed at most once, and the result is true if any of them was a key.
        /// </summary>
        public bool RemoveAll(System.Collections.ICollection collection)
        {
            try
            {
                bool modified = false;
                foreach (Object o in collection)
                {
                    if (Remove(o))
                    {
                        modified = true;
                    }
                }
                return modified;
            }
            catch (System.NullReferenceException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
        }

        public int Size()
        {
            return map.Size();
        }

        public Object[] ToArray()
        {
            int size = Size();
            System.Object[] result = new System.Object[size];
            int count = 0;
            // Fills the array through the enumerator, so the order matches GetEnumerator.
            foreach (Object o in this)
            {
                result[count] = o;
                count++;
            }
            return result;
        }

        public Object[] ToArray(Object[] a)
        {
            int size = Size();
            // Reuses the caller's array when it is long enough and leaves the slots past the keys
            // untouched; otherwise it allocates an array of exactly Size().
            System.Object[] result = a.Length >= size ? a : new System.Object[size];
            int count = 0;
            foreach (Object o in this)
            {
                result[count] = o;
                count++;
            }
            return result;
        }

        #region System.Collections.ICollection Members

        /// <summary>
        /// The synchronization state and lock object are the map's, so locking the view's SyncRoot
        /// locks the same object as the map's.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return map.IsSynchronized; }
        }

        public int Count
        {
            get { return map.Count; }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            // Needs room for Count keys starting at index; for example, index 2 in a length-4
            // array allows at most 2 keys. Failures here stay ArgumentOutOfRangeException and are
            // not converted.
            if (array.Length - index < Count || index < 0)
            {
                throw new ArgumentOutOfRangeException(String.Format("Index {0} is out of range for array copy", index));
            }

            System.Collections.IEnumerator i = this.GetEnumerator();

            int destindex = index;
            while (i.MoveNext())
            {
                Object o = i.Current;
                array.SetValue(o, destindex++);
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return map.SyncRoot; }
        }

        #endregion

        #region System.Collections.IEnumerable Members

        /// <summary>
        /// <see cref="BCL.System.Collections.ICollection.GetEnumerator"/>
        /// </summary>
        /// <returns><see cref="BCL.System.Collections.ICollection.GetEnumerator"/></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The map's GetEnumerator must return an IDictionaryEnumerator, otherwise this cast
            // throws InvalidCastException.
            return new KeySetEnumerator((System.Collections.IDictionaryEnumerator)this.map.GetEnumerator());
        }

        #endregion

        /// <summary>
        /// Produces "[k1, k2]" in iterator order, or "[]" for an empty map.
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
