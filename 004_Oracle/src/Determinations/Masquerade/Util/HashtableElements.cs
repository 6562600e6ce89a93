/*
 * Adapts a map's dictionary enumerator to HasMoreElements and NextElement. It keeps one look-ahead
 * result so that repeated HasMoreElements calls do not skip values.
 */
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Enumerates the values of a map; the counterpart of HashtableKeys.
    /// </summary>
    internal class HashtableElements : Enumeration
    {
        private readonly IDictionaryEnumerator enumerator;
        /// <summary>
        /// True while a MoveNext result is held that NextElement has not used yet; hasNext is that
        /// result.
        /// </summary>
        private bool hasMoved;
        private bool hasNext;

        public HashtableElements(Map map)
        {
            enumerator = (IDictionaryEnumerator)map.GetEnumerator();
        }

        public bool HasMoreElements()
        {
            if (!hasMoved)
            {
                hasNext = enumerator.MoveNext();
                hasMoved = true;
            }
            return hasNext;
        }

        public object NextElement()
        {
            if (!hasMoved)
            {
                // Reached when HasMoreElements was not called first, so the enumerator is advanced
                // here instead.
                hasNext = enumerator.MoveNext();
            }
            if (!hasNext)
            {
                throw new NoSuchElementException();
            }
            // Dropping the look-ahead makes the next call advance again.
            hasMoved = false;
            return enumerator.Entry.Value;
        }
    }
}
