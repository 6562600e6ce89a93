/*
 * An enumerator that never has an element. MoveNext returns false on every call and Reset has
 * nothing to rewind. Current, Key, Value and Entry throw InvalidOperationException because no
 * position is ever valid, and it serves both plain and dictionary enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Determinations.Masquerade.Util
{
    class EmptyIEnumerator : IDictionaryEnumerator, IEnumerator
    {
        public object Key
        {
            get { throw new InvalidOperationException(); }
        }

        public object Value
        {
            get { throw new InvalidOperationException(); }
        }

        public DictionaryEntry Entry
        {
            get { throw new InvalidOperationException(); }
        }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        public object Current
        {
            get { throw new InvalidOperationException(); }
        }
    }
}
