/*
 * Yields one stored value through the package's Iterator contract, once. m_Initial starts true and
 * HasNext reports it; the first Next clears it, so a second Next throws NoSuchElementException.
 */
namespace Oracle.Determinations.Masquerade.Util
{
    class SingletonIterator : Iterator
    {
        private readonly object m_Value;
        private bool m_Initial;

        public SingletonIterator(object value)
        {
            m_Value = value;
            m_Initial = true;
        }

        public bool HasNext()
        {
            return m_Initial;
        }

        public object Next()
        {
            if (m_Initial)
            {
                m_Initial = false;
                return m_Value;
            }
            else
                throw new NoSuchElementException();
        }

        /// <summary>
        /// Not implemented - read-only singleton set
        /// </summary>
        /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">Always</exception>
        public void Remove()
        {
            // Throws even before Next is called, since the single element cannot be removed.
            throw new Lang.UnsupportedOperationException();
        }
    }
}
