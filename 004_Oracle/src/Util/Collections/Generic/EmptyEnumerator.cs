/*
 * An enumerator over no elements, with no state: MoveNext always returns false, and Reset and
 * Dispose do nothing. The generic Current returns default(T), while the non-generic Current throws
 * InvalidOperationException, so the two views differ when read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{

    internal sealed class EmptyEnumerator<T> : IEnumerator<T>
    {
        public EmptyEnumerator()
        {
        }

        #region IDisposable implementation

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator implementation

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        object IEnumerator.Current
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region IEnumerator<T> implementation

        public T Current
        {
            get
            {
                return default(T);
            }
        }

        #endregion

    }

}
