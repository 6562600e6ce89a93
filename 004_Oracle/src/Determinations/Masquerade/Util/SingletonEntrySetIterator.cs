using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Iterator for singleton entry sets.
    /// </summary>
    class SingletonEntrySetIterator : Iterator
    {
        private readonly object key; //Map key.
        private readonly object val; //Map value.
        /// <summary>
        /// True until Next hands out the entry; it is never set back.
        /// </summary>
        private bool next; //Indicates if the next position is available.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">Map key</param>
        /// <param name="val">Map value.</param>
        public SingletonEntrySetIterator(object key, object val)
        {
            this.key = key;
            this.val = val;
            next = true;
        }

        /// <summary>
        /// Indicates if there is a next element available.
        /// </summary>
        /// <returns>True, if the next element is available. False otherwise.</returns>
        public bool HasNext()
        {
            return next;
        }

        /// <summary>
        /// Return the next element.
        /// </summary>
        /// <returns>Next element.</returns>
        public object Next()
        {
            if (!next)
                throw new NoSuchElementException();

            // The flag is cleared before the entry is built, so a second Next throws.
            next = false;
            // A new entry is built on each call; it is never a shared instance.
            return new HashMapEntry(new DictionaryEntry(key, val));
        }

        /// <summary>
        /// Always throws UnsupportedOperationException.
        /// </summary>
        public void Remove()
        {
            //Singleton is immutable.
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException("Singleton map is immutable");
        }
    }
}
