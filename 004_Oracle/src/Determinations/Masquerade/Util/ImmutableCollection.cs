using System;
using System.Collections.Generic;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Class for a read-only collection.
    /// </summary>
    class ImmutableCollection : Collection
    {
        /// <summary>
        /// Held by reference, not copied, so changes made through the original are visible through
        /// this wrapper.
        /// </summary>
        private readonly Collection mutableCollection;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="collection">Collection to make immutable.</param>
        public ImmutableCollection(Collection collection)
        {
            mutableCollection = collection;
        }

        /// <summary>
        /// Indicates if the collection contains the specified object.
        /// </summary>
        /// <param name="o">Specified object to search for.</param>
        /// <returns>True, if the collection contains the specified object. False otherwise.</returns>
        public bool Contains(Object o)
        {
            return mutableCollection.Contains(o);
        }

        /// <summary>
        /// Indicates if the collection contains all objects of the specified collection.
        /// </summary>
        /// <param name="collection">Specified collection to search for.</param>
        /// <returns>True, if all elements of the specified collection are contained
        /// in the current collection. False otherwise.</returns>
        public bool ContainsAll(System.Collections.ICollection collection)
        {
            return mutableCollection.ContainsAll(collection);
        }

        /// <summary>
        /// Indicates if the collection is empty.
        /// </summary>
        /// <returns>True, if the collection is empty. False otherwise.</returns>
        public bool IsEmpty()
        {
            return mutableCollection.IsEmpty();
        }

        /// <summary>
        /// Returns an iterator for this collection.
        /// </summary>
        /// <returns>Iterator for this collection.</returns>
        public Iterator Iterator()
        {
            // The source iterator is wrapped so its Remove cannot be used through this collection.
            return new ImmutableIterator(mutableCollection.Iterator());
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="o">Not used.</param>
        public bool Add(object o)
        {
            //Collection is read-only.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="collection">Not used.</param>
        public bool AddAll(System.Collections.ICollection collection)
        {
            //Collection is read-only.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="o">Not used.</param>
        public bool Remove(object o)
        {
            //Collection is read-only.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        /// <param name="collection">Not used.</param>
        public bool RemoveAll(System.Collections.ICollection collection)
        {
            //Collection is read-only.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Returns number of elements in the immutable collection.
        /// </summary>
        /// <returns>Number of elements in the immutable collection.</returns>
        public int Size()
        {
            return mutableCollection.Size();
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        public void Clear()
        {
            //Collection is read-only.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }

        /// <summary>
        /// Convert collection to an array.
        /// </summary>
        /// <returns>Collection as an array.</returns>
        public object[] ToArray()
        {
            // Whatever array the wrapped collection returns is passed straight through.
            return mutableCollection.ToArray();
        }

        /// <summary>
        /// Copies the elements of this collection to array <paramref name="a"/>, 
        /// starting at index 0.
        /// </summary>
        /// <param name="a">
        /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ICollection"/>. 
        /// The <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <returns>Collection as an array.</returns>
        public object[] ToArray(object[] a)
        {
           // May fill and return the caller's own array, as the wrapped collection decides.
           return mutableCollection.ToArray(a);
        }

        #region ICollection implementation

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread-safe).
        /// </summary>
        /// <value>True, if the access is synchronized (thread safe). False otherwise.</value>
        bool System.Collections.ICollection.IsSynchronized
        {
            // Synchronization settings come from the wrapped collection.
            get { return mutableCollection.IsSynchronized; }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection"/>.
        /// </summary>
        /// <value>The number of elements contained in the ICollection.</value>
        public int Count
        {
            get { return mutableCollection.Count; }
        }

        /// <summary>
        /// Copies the elements of the ICollection to an Array, 
        /// starting at a particular Array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array that is the destination of the elements copied from <see cref="ICollection"/>. 
        /// The Array must have zero-based indexing.
        /// </param>
        /// <param name="index">
        /// The zero-based index in array at which copying begins.
        /// </param>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Copying leaves the wrapped collection unchanged, so it is passed through.
            mutableCollection.CopyTo(array, index);
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ICollection"/>.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            // Locking on the wrapped collection's SyncRoot keeps this wrapper in step with other
            // users of that collection.
            get { return mutableCollection.SyncRoot; }
        }

        /// <summary>
        /// Returns an enumerator for this collection.
        /// </summary>
        /// <returns>An enumerator for the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // This returns the wrapped collection's enumerator directly, not a read-only wrapper.
            return mutableCollection.GetEnumerator();
        }
        #endregion

        #region object implementations

        public override string ToString()
        {
            return mutableCollection.ToString();
        }

        public override bool Equals(object obj)
        {
            // Delegates to the wrapped collection, so the result may differ from obj.Equals(this).
            return mutableCollection.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Same hash as the wrapped collection, in line with Equals delegating to it.
            return mutableCollection.GetHashCode();
        }
        #endregion
    }
}
