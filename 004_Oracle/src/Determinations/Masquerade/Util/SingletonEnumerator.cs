/*
 * Enumerates one stored value through the non-generic IEnumerator contract. The m_Reset flag is
 * its only state: construction and Reset set it, and the first MoveNext clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    class SingletonEnumerator : IEnumerator
    {
        private readonly object m_Value;
        private bool m_Reset;

        public SingletonEnumerator(object value)
        {
            m_Value = value;
            m_Reset = true;
        }

        #region IEnumerator implementation

        /// <summary>
        /// Returns true only on the first call after construction or Reset; every later call
        /// returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (m_Reset)
            {
                m_Reset = false;
                return true;
            }
            else
                return false;
        }

        public void Reset()
        {
            m_Reset = true;
        }

        public object Current
        {
            get {
                if (m_Reset)
                    throw new InvalidOperationException();
                
                return m_Value; 
            }
        }
        #endregion
    }
}
