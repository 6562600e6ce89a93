/*
 * Walks the keys of a Map as an Enumeration, reading one entry ahead from the map's dictionary
 * enumerator so that HasMoreElements can answer without consuming a key. The hasMoved flag records
 * that MoveNext has already been called for the next element. Because of it, repeated
 * HasMoreElements calls don't skip entries, and NextElement advances only when nothing is pending.
 */
using System.Collections;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// HashtableKeys
    /// </summary>
    /// <since>14 Nov 2005</since>
    internal class HashtableKeys : Enumeration
    {
        private readonly IDictionaryEnumerator enumerator;
        private bool hasMoved;
        private bool hasNext;
        private DictionaryEntry currentValue;

        /// <param name="map"></param>
        public HashtableKeys(Map map)
        {
            // The map's enumerator must implement IDictionaryEnumerator, or this cast throws
            // InvalidCastException.
            enumerator = (IDictionaryEnumerator)map.GetEnumerator();
        }

        /// <returns></returns>
        public bool HasMoreElements()
        {
            if (!hasMoved)
            {
                //Only iterate once!!
                hasNext = enumerator.MoveNext();
                hasMoved = true;
            }
            return hasNext;
        }
        
        public object NextElement()
        {
            //Only iterate once!!
            if (!hasMoved)
            {
                hasNext = enumerator.MoveNext();
            }

            if (!hasNext)
            {
                throw new NoSuchElementException();
            }

            currentValue = enumerator.Entry;
            // Clearing the flag marks the lookahead as used, so the next call moves on to a new
            // entry.
            hasMoved = false;
            return currentValue.Key;
        }
    }

}
