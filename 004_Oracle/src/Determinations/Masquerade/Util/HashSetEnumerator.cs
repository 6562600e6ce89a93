/*
 * Enumerates a HashSet by walking the keys of its UnderlyingMap, and yields a null element first
 * when the set contains null. The reset and first flags hold that state: the first MoveNext after
 * construction or Reset may return true without advancing, and Current reports null while first is
 * still set.
 */
using System;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    class HashSetEnumerator : IEnumerator
    {
        private readonly IDictionaryEnumerator enumerator;

        private readonly HashSet hashSet;

        private bool reset;

        private bool first;

        public HashSetEnumerator(HashSet hashSet)
        {
            enumerator = hashSet.UnderlyingMap.GetEnumerator();
            this.hashSet = hashSet;
            reset = true;
            first = true;
        }

        public bool MoveNext()
        {
            if (reset)
            {
                reset = false;

                if (hashSet.Contains(null))
                {
                    return true;
                }
                
            }
            // From here on Current reads the underlying map's key.
            first = false;
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            enumerator.Reset();
            first = true;
            reset = true;
        }

        /// <inheritdoc />
        public object Current
        {
            get
            {
                if (first)
                    return null;
                return enumerator.Key;
            }
        }
    }
}
