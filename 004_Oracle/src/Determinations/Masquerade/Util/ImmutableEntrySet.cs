/*
 * Presents another Set as read-only: lookups, size, string form, hash code and equality go to the
 * wrapped set, while each method that would change it throws UnsupportedOperationException.
 * Iteration puts the wrapped set's iterator and enumerator inside read-only wrappers, and ToArray
 * and CopyTo fill arrays by enumerating this view. The wrapped set is held by reference, so later
 * changes to it show through the view.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    internal class ImmutableEntrySet : Set
    {
        private readonly Set mutableSet;

        internal ImmutableEntrySet(Set mutableSet)
        {
            this.mutableSet = mutableSet;
        }

        public bool Contains(Object o) { return mutableSet.Contains(o); }
        public bool ContainsAll(System.Collections.ICollection collection) { return mutableSet.ContainsAll(collection); }
        public bool Add(Object o) { throw new UnsupportedOperationException(); }
        public bool Remove(Object o) { throw new UnsupportedOperationException(); }
        public bool RemoveAll(System.Collections.ICollection collection) { throw new UnsupportedOperationException(); }
        public int Size() { return mutableSet.Size(); }
        public void Clear() { throw new UnsupportedOperationException(); }
        public bool IsEmpty() { return mutableSet.IsEmpty(); }
        public Iterator Iterator() { return new ImmutableEntrySetIterator(mutableSet.Iterator()); }
        public bool AddAll(System.Collections.ICollection collection) { throw new UnsupportedOperationException(); }
        public object[] ToArray() {
            int size = Size();
            var objArray = new Object[size];
            int index = 0;
            foreach (var item in this) {
                objArray[index] = item;
                index++;
            }
            return objArray;
        }

        public object[] ToArray(object[] a) {
        int resultSize = Size();
        // Reuses the caller's array when it has room, else allocates one of exactly Size(); slots
        // past the entries are left as they were, so a length-5 array given 3 entries keeps its
        // old values at 3 and 4.
        Object[] result =
            a.Length >= resultSize ?
                a :
                    new Object[resultSize];

	int i = 0;
	foreach(var e in this)
	    result[i++] = e;
	return result;
}


        // ICollection Members
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return mutableSet.IsSynchronized; }
        }

        public int Count
        {
            get { return mutableSet.Count; }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            // Checks room first: with array length 10, index 8 and Count 3 only 2 slots remain, so
            // ArgumentException is thrown; a negative index passes this test and is caught by the
            // next.
            if( (array.Length - index) < this.Count )
                throw new System.ArgumentException("Index out of counts");
            if( index < 0)
                throw new System.ArgumentException("Argument is less than zero");
            int i = index;
            foreach(var item in this) {
                array.SetValue(item,i);
                i++;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return mutableSet.SyncRoot; }
        }

        // IEnumerable Members
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new ImmutableEntrySetEnumerator(mutableSet.GetEnumerator());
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
            return mutableSet.Equals(obj);
        }
    }
}
