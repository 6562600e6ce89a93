/*
 * Walks an IList by index from zero and reads Count afresh on each call, so elements appended
 * during the walk are reached.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Enumerates the elements of a list in index order.
    /// </summary>
    internal class VectorEnumeration : Enumeration
    {
        private readonly IList list;
        private int index;

        public VectorEnumeration(IList list)
        {
            this.list = list;
        }

        public bool HasMoreElements()
        {
            return index < list.Count;
        }

        public object NextElement()
        {
            // Throws past the end instead of returning null.
            if (index >= list.Count)
                throw new NoSuchElementException();
            return list[index++];
        }
    }
}
