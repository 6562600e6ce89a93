/*
 * An iterator over nothing. HasNext is false, Next throws NoSuchElementException, and Remove
 * throws IllegalStateException since no element was ever returned.
 */
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    class EmptyIterator : Iterator
    {
        public bool HasNext()
        {
            return false;
        }

        public object Next()
        {
            throw new NoSuchElementException();
        }

        public void Remove()
        {
            throw new IllegalStateException();
        }
    }
}
