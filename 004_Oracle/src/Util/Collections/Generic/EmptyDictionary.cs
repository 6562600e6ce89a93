/*
 * Implements IDictionary as a permanently empty, read-only map: Count is 0, IsReadOnly is true,
 * every lookup misses, and every method that would change the contents throws
 * NotSupportedException. Enumeration and the Keys and Values collections come from new
 * EmptyEnumerator and EmptyList instances on each call.
 */
using System.Collections;
using System.Collections.Generic;
namespace Oracle.Util.Collections.Generic {
    sealed class EmptyDictionary<TKey, TValue> : IDictionary<TKey, TValue> {

        IEnumerator IEnumerable.GetEnumerator() {
            return new EmptyEnumerator<KeyValuePair<TKey, TValue>>();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return new EmptyEnumerator<KeyValuePair<TKey, TValue>>();
        }

        public void Add(KeyValuePair<TKey, TValue> item) {
            throw new System.NotSupportedException();
        }

        public void Clear() {
            throw new System.NotSupportedException();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item) {
            return false;
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            // No elements to be copied
        }

        /// <summary>
        /// Remove throws rather than returning false, even though there is never anything to
        /// remove.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) {
            throw new System.NotSupportedException();
        }

        public int Count {
            get { return 0; }
        }

        public bool IsReadOnly {
            get { return true; }
        }

        public bool ContainsKey(TKey key) {
            return false;
        }

        public void Add(TKey key, TValue value) {
            throw new System.NotSupportedException();
        }

        public bool Remove(TKey key) {
            throw new System.NotSupportedException();
        }

        public bool TryGetValue(TKey key, out TValue value) {
            // The out value is set to the type's default, null for reference types and zero for
            // numbers.
            value = default(TValue);
            return false;
        }

        public TValue this[TKey key] {
            // Reading any key throws KeyNotFoundException, as a dictionary does for a missing key,
            // while writing throws NotSupportedException like the other mutators.
            get { throw new KeyNotFoundException(); }
            set { throw new System.NotSupportedException(); }
        }

        public ICollection<TKey> Keys {
            get { return new EmptyList<TKey>(); }
        }

        public ICollection<TValue> Values {
            get { return new EmptyList<TValue>(); }
        }
    }
}
