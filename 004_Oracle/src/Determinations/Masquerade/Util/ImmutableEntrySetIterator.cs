/*
 * Two read-only wrappers, one over an Iterator and one over an IEnumerator. They pass movement
 * calls straight to the wrapped object and wrap each MapEntry in a new ImmutableEntry on the way
 * out. The iterator version also refuses Remove.
 */
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Hands out the entries of another iterator as ImmutableEntry views and refuses Remove.
    /// </summary>
    internal class ImmutableEntrySetIterator : Iterator
    {
        private readonly Iterator mutableIterator;

        internal ImmutableEntrySetIterator(Iterator mutableIterator)
        {
            this.mutableIterator = mutableIterator;
        }

        public bool HasNext()
        {
            return mutableIterator.HasNext();
        }

        public object Next()
        {
            // A new wrapper is built on each call. An element that is not a MapEntry throws
            // InvalidCastException.
            return new ImmutableEntry((MapEntry)mutableIterator.Next());
        }

        public void Remove()
        {
            // Refused whatever the wrapped iterator allows, so nothing can be removed through this
            // view.
            throw new UnsupportedOperationException();
        }
    }

    /// <summary>
    /// Enumerator counterpart of ImmutableEntrySetIterator.
    /// </summary>
    internal class ImmutableEntrySetEnumerator : IEnumerator
    {
        private readonly IEnumerator mutableEnumerator;

        internal ImmutableEntrySetEnumerator(IEnumerator mutableEnumerator)
        {
            this.mutableEnumerator = mutableEnumerator;
        }

        public bool MoveNext()
        {
            return mutableEnumerator.MoveNext();
        }

        public object Current
        {
            // Every read of Current builds a new ImmutableEntry, so two reads give two distinct
            // wrappers over the same entry.
            get { return new ImmutableEntry((MapEntry)mutableEnumerator.Current); }
        }

        public void Reset()
        {
            // Resets only the wrapped enumerator; no state is held here.
            mutableEnumerator.Reset();
        }
    }
}
