/*
 * Adapts a dictionary enumerator into a plain IEnumerator whose Current wraps the current
 * DictionaryEntry in a new HashMapEntry each time it is read, while MoveNext and Reset pass
 * straight through.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    internal class EntrySetEnumerator : IEnumerator
    {
        private readonly IDictionaryEnumerator dictionaryEnumerator;

        public EntrySetEnumerator(IDictionaryEnumerator dictionaryEnumerator)
        {
            this.dictionaryEnumerator = dictionaryEnumerator;
        }
        #region IEnumerator Members

        public bool MoveNext(){return dictionaryEnumerator.MoveNext();}
        public void Reset(){dictionaryEnumerator.Reset();}
        public object Current {get{ return new HashMapEntry(dictionaryEnumerator.Entry);}}
        #endregion
    }
}
