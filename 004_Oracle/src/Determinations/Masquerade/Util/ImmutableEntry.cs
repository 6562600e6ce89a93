/*
 * Read-only view of another MapEntry. Reads, text, hashing and equality pass straight through to
 * the wrapped entry, while SetValue always throws UnsupportedOperationException. Changes made
 * through the wrapped entry itself still show through this view.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// ImmutableEntry
    /// </summary>
    /// <since>14 Nov 2005</since>
    internal class ImmutableEntry : MapEntry
    {
        private readonly MapEntry entry;

        /// <param name="entry"></param>
        public ImmutableEntry(MapEntry entry)
        {
            this.entry = entry;
        }
        
        public object GetKey()
        {
            return entry.GetKey();
        }

        public object GetValue()
        {
            return entry.GetValue();
        }

        public object SetValue(object value)
        {
            // Refusing every write is what makes the view read-only, so callers that need to
            // change a value must go through the wrapped entry.
            throw new UnsupportedOperationException();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return entry.ToString();
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Delegating keeps the hash code consistent with Equals, which also delegates to the
            // wrapped entry.
            return entry.GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            //http://java.sun.com/j2se/1.5.0/docs/api/java/util/Map.Entry.html#equals(java.lang.Object)
            return entry.Equals(obj);
        }
    }
}
