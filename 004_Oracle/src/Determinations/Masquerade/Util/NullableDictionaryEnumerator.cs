using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Enumerator to iterate through a HashMap consisting of at most one null key.
    /// </summary>
    class NullableDictionaryEnumerator : IDictionaryEnumerator
    {
        /// <summary>
        /// Stays true until the first MoveNext, so a null key is reported only after enumeration
        /// has started.
        /// </summary>
        private bool reset;
        /// <summary>
        /// Stays true until the second MoveNext, so the null-key entry is the current one only in
        /// the slot before the first underlying entry.
        /// </summary>
        private bool first;
        /// <summary>
        /// Walks only the entries held by the underlying map; the null key is supplied by this
        /// class.
        /// </summary>
        private readonly IDictionaryEnumerator enumerator;
        private readonly HashMap map;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="map">HashMap to enumerate on.</param>
        public NullableDictionaryEnumerator(HashMap map)
        {
            // The underlying enumerator starts before its first entry, as an IDictionaryEnumerator
            // requires.
            enumerator = map.UnderlyingMap.GetEnumerator();
            this.map = map;
            reset = true;
            first = true;
        }

        /// <summary>
        /// Current key
        /// </summary>
        public object Key
        {
            get { 
                // The null-key entry is current only after the first MoveNext and before the
                // second, and only while the map holds a null key.
                if (!reset && first && map.ContainsKey(null))
                {
                    return null;
                }
                else
                {
                    return enumerator.Key;
                }
            }
        }

        /// <summary>
        /// Current value
        /// </summary>
        public object Value
        {
            get {
                // Same slot rule as Key, so Key and Value always describe the same entry.
                if (!reset && first && map.ContainsKey(null))
                {
                    return map.Get(null);
                }
                else
                {
                    return enumerator.Value;
                }
            }
        }

        /// <summary>
        /// Current entry
        /// </summary>
        public DictionaryEntry Entry
        {
            get { 
                // Same slot rule as Key; the null-key entry is built on each read rather than
                // stored.
                if (!reset && first && map.ContainsKey(null))
                {
                    return new DictionaryEntry(null, map.Get(null));
                }
                else
                {
                    return enumerator.Entry;
                }
            }
        }

        /// <summary>
        /// Go to next element.
        /// </summary>
        /// <returns>True, if there is a next element. False otherwise</returns>
        public bool MoveNext()
        {
            // On the first call, a null key present in the map takes the first slot without
            // advancing the underlying enumerator.
            if (reset)
            {
                reset = false;
                if (map.ContainsKey(null))
                    return true;
            }
            // From here on every call advances the underlying enumerator, so with a null key the
            // order is null first, then the underlying entries.
            first = false;
            return enumerator.MoveNext();
        }

        /// <summary>
        /// Reset position back to the beginning.
        /// </summary>
        public void Reset()
        {
            // All three pieces of state go back to their start, so the null key is reported again
            // on the next pass.
            enumerator.Reset();
            first = true;
            reset = true;
        }

        /// <summary>
        /// The current element
        /// </summary>
        public object Current
        {
            get {
                // This tests only the flag, without the reset or ContainsKey checks that Key,
                // Value and Entry use.
                if (first)
                {
                    return new DictionaryEntry(null, map.Get(null));
                }
                else
                {
                    return enumerator.Current;
                }
            }
        }
    }
}
