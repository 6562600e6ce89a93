/*
 * Presents one key/value pair from a non-generic dictionary as a MapEntry, with Java Map.Entry
 * style text, hashing and equality. DictionaryEntry is a struct, so the entry holds its own copy
 * of the pair. SetValue replaces the value in that copy and returns the previous value.
 */
using System;
using System.Collections;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// HashMapEntry
    /// </summary>
    /// <since>14 Nov 2005</since>
    internal sealed class HashMapEntry : MapEntry
    {
        DictionaryEntry entry;

        /// <param name="entry"></param>
        public HashMapEntry(DictionaryEntry entry)
        {
            this.entry = entry;
        }

        public object GetKey()
        {
            return entry.Key;
        }

        public object GetValue()
        {
            return entry.Value;
        }

        public object SetValue(object value)
        {
            object origValue = entry.Value;
            entry.Value = value;
            return origValue;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuffer buffer = new StringBuffer();
            buffer.Append(entry.Key);
            buffer.Append('=');
            buffer.Append(entry.Value);
            return buffer.ToString();
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The key and value hashes are combined with XOR, counting null as 0, so this entry
            // hashes the same as any other MapEntry with equal key and value.
            return (entry.Key == null ? 0 : entry.Key.GetHashCode()) ^
                   (entry.Value == null ? 0 : entry.Value.GetHashCode());
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            //http://java.sun.com/j2se/1.5.0/docs/api/java/util/Map.Entry.html#equals(java.lang.Object)
            if (!(obj is MapEntry))
                return false;
            // This local shadows the field, which is why the comparison below reaches the wrapped
            // pair through this.entry.
            MapEntry entry = (MapEntry) obj;
            // A null key or value matches only null; otherwise this side's Equals is used, so any
            // MapEntry implementation with equal parts counts as equal.
            return (this.entry.Key == null ? entry.GetKey() == null : this.entry.Key.Equals(entry.GetKey()))
                   && (this.entry.Value == null ? entry.GetValue() == null : this.entry.Value.Equals(
                                                                                                         entry.GetValue()));
        }
    }
}
