/*
 * Wraps another Iterator and forwards HasNext and Next to it unchanged, so reading advances the
 * wrapped iterator. Remove throws UnsupportedOperationException, so no element can be removed
 * through this wrapper.
 */
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    class ImmutableIterator : Iterator
    {
        private readonly Iterator mutableIterator;

        internal ImmutableIterator(Iterator mutableIterator)
        {
            this.mutableIterator = mutableIterator;
        }

        public bool HasNext()
        {
            return mutableIterator.HasNext();
        }

        public object Next()
        {
            return mutableIterator.Next();
        }

        public void Remove()
        {
            throw new UnsupportedOperationException();
        }
    }
}
