/*
 * Walks a HashSet through its enumerator one element at a time. It keeps a one-element lookahead,
 * so HasNext can be asked repeatedly without skipping anything.
 */
using System;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    internal class HashSetIterator : Iterator
    {
        private readonly HashSet hashSet;
        private System.Collections.Hashtable cloneTable;
        private readonly IEnumerator enumerator;
        /// <summary>
        /// True when MoveNext has already been called for the coming Next. HasNext sets it, and
        /// Next consumes that move and clears it, so the sequence HasNext, HasNext, Next yields the
        /// first element.
        /// </summary>
        private bool hasMoved;
        private bool hasNext;
        private object currentValue;

        internal HashSetIterator(HashSet hashSet)
        {
            this.hashSet = hashSet;
            enumerator = hashSet.GetEnumerator();
            cloneTable = null;
        }

        #region Iterator Members

        public bool HasNext()
        {
            if (!hasMoved)
            {
                hasNext = enumerator.MoveNext();
                hasMoved = true;
            }

            return hasNext;
        }

        public Object Next()
        {
            if (!hasMoved)
            {
                hasNext = enumerator.MoveNext();
            }

            if (!hasNext)
            {
                throw new NoSuchElementException();
            }

            currentValue = enumerator.Current;
            hasMoved = false;
            return currentValue;
        }

        /// <summary>
        /// The first removal copies the set's underlying map and installs the copy in the set.
        /// Removals then delete from that copy, leaving untouched the map object that existed
        /// before.
        /// </summary>
        public void Remove()
        {
            if (cloneTable == null)
            {
                cloneTable = new System.Collections.Hashtable(hashSet.UnderlyingMap);
                hashSet.UnderlyingMap = cloneTable;
            }
            if (currentValue == null)
            {
                hashSet.Remove(null);
                return;
            }

            cloneTable.Remove(currentValue);
        }

        #endregion
    }
}
