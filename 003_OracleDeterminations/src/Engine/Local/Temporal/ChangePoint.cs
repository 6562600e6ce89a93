using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Temporal
{
    using Oracle.Determinations.Masquerade.IO;
    using Oracle.Determinations.Masquerade.Lang;
    /// <summary>
    /// Class representing a value with a starting change point date.  This is essentially an entry in
    /// the list of change points in a <code>TemporalValue</code>.
    /// </summary>
    public sealed class ChangePoint : Serializable
    {
        /// <summary>
        /// The starting date for this change point.
        /// </summary>
        private readonly ChangePointDate m_Date;

        /// <summary>
        /// The value that begins at the specified date.
        /// </summary>
        private readonly Object m_Value;

        /// <summary>
        /// Constructor.  Do not call directly.
        /// </summary>
        /// <param name="date">the change point date</param>
        /// <param name="v">the value beginning at that date</param>
        /// <exception cref="NullPointerException">if <code>date</code> is null</exception>
        public ChangePoint(ChangePointDate date, Object v)
        {
            // The date is required because equality and hashing call into it without a null check.
            if (date == null)
            {
                throw new NullPointerException("Change point date cannot be null");
            }
            // empty value okay
            this.m_Date = date;

            // A null value is allowed and counts as equal only to another null value.
            this.m_Value = v;
        }

        /// <summary>
        /// Get the date associated with this change point.
        /// </summary>
        /// <returns>the change point's date</returns>
        public ChangePointDate GetDate()
        {
            return this.m_Date;
        }

        /// <summary>
        /// Get the value associated with this change point.
        /// </summary>
        /// <returns>the change point's value</returns>
        public Object GetValue()
        {
            return this.m_Value;
        }

        public override string ToString()
        {
            // Renders as value@date, with a null value printing as the buffer's representation of
            // null.
            return new StringBuffer().Append(this.m_Value).Append('@').Append(this.m_Date).ToString();
        }

        public override bool Equals(object arg0)
        {
            if (arg0 is ChangePoint)
            {
                ChangePoint that = (ChangePoint)arg0;
                if (this.m_Value == null)
                {
                    if (that.m_Value != null)
                    {
                        return false;
                    }
                }
                else if (!this.m_Value.Equals(that.m_Value))
                {
                    return false;
                }
                return this.m_Date.Equals(that.m_Date);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // A null value adds nothing, so the hash then depends on the date alone.
            return this.m_Date.GetHashCode() + (this.m_Value != null ? this.m_Value.GetHashCode() : 0);
        }
    }
}
