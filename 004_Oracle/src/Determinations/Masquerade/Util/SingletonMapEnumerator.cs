using System;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Singleton class map enumerator.
    /// </summary>
    class SingletonMapEnumerator : IDictionaryEnumerator
    {
        private readonly object key;
        private readonly object val;
        /// <summary>
        /// -1 means before the entry, 0 means on it, 1 means past the end.
        /// </summary>
        private short pos;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">Singleton map key.</param>
        /// <param name="val">Singleton map value.</param>
        public SingletonMapEnumerator(object key, object val)
        {
            this.key = key;
            this.val = val;
            pos = -1;
        }

        /// <summary>
        /// Current key.
        /// </summary>
        public object Key
        {
            get {
                // Reading before MoveNext or after the end throws, as IEnumerator requires.
                if (pos != 0)
                    throw new InvalidOperationException();
                return key; 
            }
        }

        /// <summary>
        /// Current value.
        /// </summary>
        public object Value
        {
            get {
                if (pos != 0)
                    throw new InvalidOperationException();
                return val; 
            }
        }

        /// <summary>
        /// Current entry.
        /// </summary>
        public DictionaryEntry Entry
        {
            get {
                if (pos != 0)
                    throw new InvalidOperationException();
                return new DictionaryEntry(key, val); 
            }
        }

        /// <summary>
        /// Go to the next position.
        /// </summary>
        /// <returns>True, if there is the next position. False otherwise.</returns>
        public bool MoveNext()
        {
            // Stops at 1, so extra MoveNext calls after the end keep returning false without
            // overflowing.
            if (pos < 1)
                pos ++;
            // True only on the move from -1 to 0.
            return pos != 1;
        }

        /// <summary>
        /// Reset position to the beginning.
        /// </summary>
        public void Reset()
        {
            // Returns to before the entry, so the single entry can be read again.
            pos = -1;
        }

        /// <summary>
        /// Current element.
        /// </summary>
        public object Current
        {
            get {
                if (pos != 0)
                    throw new InvalidOperationException();
                return new DictionaryEntry(key, val); 
            }
        }
    }
}
