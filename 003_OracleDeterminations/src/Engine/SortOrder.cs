/*
 * Two named sort directions. The constructor is private, so callers use ASCENDING or DESCENDING.
 */
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{

    /// <summary>
    /// Indicates how generic data is sorted.
    /// </summary>
    public sealed class SortOrder : Serializable
    {
        public static readonly SortOrder ASCENDING = new SortOrder("Ascending");
        public static readonly SortOrder DESCENDING = new SortOrder("Descending");

        private readonly string m_Value;

        private SortOrder(string value)
        {
            m_Value = value;
        }

        /// <summary>
        /// Returns "Ascending" or "Descending"; ToString wraps the same text in braces.
        /// </summary>
        public string GetName()
        {
            return m_Value;
        }

        public override string ToString()
        {
            return "SortOrder {" + m_Value + '}';
        }
    }
}
