namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;
    using Oracle.Determinations.Engine.Local.Temporal;

    /// <summary>This class tracks the relevance of a particular expression or
    /// leaf (such as a local attribute) with respect to a change-point-range
    /// criteria.  The default instance is always false.
    /// </summary>    
    public sealed class Relevance 
    {
        /// <summary>
        /// Modifiable relevance object constant - commonly used.
        /// </summary>
        public static readonly Relevance ALWAYS = new 
            Relevance(ChangePointDate.EARLIEST, ChangePointDate.LATEST);

        /// <summary>
        /// Start date relevance.
        /// </summary>
        private ChangePointDate m_StartDate;

        /// <summary>
        /// End date relevance.
        /// </summary>
        private ChangePointDate m_EndDate;

        /// <summary>
        /// Creates a new, non relevant, instance of this object.
        /// </summary>
        public Relevance()
        {
            // Both dates null is the non-relevant state; HasRelevance returns false and the first
            // SetRelevance replaces both values.
            m_StartDate = null;
            m_EndDate = null;
        }

        /// <summary>
        /// Creates a new relevance instance with the provided variables.
        /// </summary>
        /// <param name="startRelevance">Start relevance.</param>
        /// <param name="endRelevance">End relevance.</param>
        public Relevance(ChangePointDate startRelevance, ChangePointDate endRelevance)
        {
            m_StartDate = startRelevance;
            m_EndDate = endRelevance;
        }

        /// <summary>
        /// Sets the relevance for this instance, merging existing and
        /// provided values if applicable.
        /// </summary>
        /// <param name="startDate">Start relevance.</param>
        /// <param name="endDate">End relevance.</param>
        public void SetRelevance(ChangePointDate startDate, ChangePointDate endDate)
        {
            // If either bound is unset, the incoming range is taken as it is rather than merged
            // with a half-empty range.
            if (m_StartDate == null || m_EndDate == null)
            {
                m_StartDate = startDate;
                m_EndDate = endDate;
            }
            else
            {
                // Merging only ever widens the range. For example, [Mar, Jun] merged with [Jan,
                // Apr] gives [Jan, Jun].
                if (startDate.Before(m_StartDate))
                    m_StartDate = startDate;

                if (endDate.After(m_EndDate))
                    m_EndDate = endDate;
            }
        }

        /// <summary>
        /// Gets the relevance status - does this instance have a relevant
        /// range?
        /// </summary>
        /// <returns>True if relevant, false otherwise.</returns>
        public bool HasRelevance()
        {
            // A range whose start is not before its end counts as not relevant, even when both
            // dates are set.
            return m_StartDate != null && 
                   m_EndDate != null && 
                   m_StartDate.Before(m_EndDate);
        }

        /// <summary>
        /// Merges the provided relevance instance into this instance, notionally
        /// including the range as being relevant.
        /// </summary>
        /// <param name="relevance">Another instance of
        /// <see cref="Relevance"/> to merge into this one.</param>
        public void MergeRelevance(Relevance relevance)
        {
            // A non-relevant source is ignored, so merging an empty Relevance never clears or
            // narrows this one.
            if (relevance.HasRelevance())
                SetRelevance(relevance.m_StartDate, relevance.m_EndDate);
        }

        /// <summary>
        /// Gets the start relevance for this object.
        /// </summary>
        /// <returns>Start relevance.</returns>
        public ChangePointDate GetStartDate()
        {
            return m_StartDate;
        }

        /// <summary>
        /// Gets the end relevance for this object.
        /// </summary>
        /// <returns>End relevance.</returns>
        public ChangePointDate GetEndDate()
        {
            return m_EndDate;
        }

        /// <summary>
        /// See Object.GetHashCode.
        /// </summary>
        /// <returns>Object's numerical hash value as per the contract.</returns>
        public override int GetHashCode()
        {
            // A null bound hashes as 0, which keeps the result consistent with Equals for unset
            // dates.
            int i1 = (m_StartDate == null ? 0 : m_StartDate.GetHashCode());
            int i2 = (m_EndDate == null ? 0 : m_EndDate.GetHashCode());
            return (i1 + i2);
        }

        /// <summary>
        /// See Object.Equals
        /// </summary>
        /// <param name="o">Object to compare against.</param>
        /// <returns>True if the objects are considered equal.</returns>
        public override bool Equals(object o)
        {
            if (o is Relevance)
            {
                // Equality compares the two bounds only, so two empty instances are equal to each
                // other.
                return (ObjectsEqual(m_StartDate, ((Relevance)o).m_StartDate) && 
                    ObjectsEqual(m_EndDate, ((Relevance)o).m_EndDate));
            }

            return (base.Equals(o));
        }

        /// <summary>
        /// Tests for object "ToString" equivalence.
        /// </summary>
        /// <returns>A string rendering of this object.</returns>
        public override string ToString()
        {
            return ("Relevance {" + m_StartDate + " - " + m_EndDate + "}");
        }

        /// <summary>
        /// Tests for equvalance for two values.
        /// </summary>
        /// <param name="o1">Object 1 to compare.</param>
        /// <param name="o2">Object 2 to compare.</param>
        /// <returns>True if the objects pass tests for equality.</returns>
        private static bool ObjectsEqual(object o1, object o2)
        {
            if (o1 == o2)
                return true;

            if (o1 == null || o2 == null)
                return false;

            return o1.Equals(o2);
        }

        /// <summary>
        /// Helper method to declare and maintain a relevance with default values (there
        /// is no rule for relevance, early, late).
        /// </summary>
        /// <param name="relevance">List of relevances to maintain.</param>
        /// <param name="index">Index of the item to maintain.</param>
        /// <param name="startDate">Start relevance.</param>
        /// <param name="endDate">End relevance.</param>
        public static void SetRelevance(Relevance[] relevance, int index, 
            ChangePointDate startDate, 
            ChangePointDate endDate)
        {
            // A null array means the caller is not tracking relevance; the call then does nothing.
            if (relevance != null)
                relevance[index].SetRelevance(startDate, endDate);
        }

        /// <summary>
        /// Helper method to create an array of relevance objects of a specific length. Each
        /// object is initialised to a non-relevant state.
        /// </summary>
        /// <param name="length">Number of objects to create.</param>
        /// <returns>An empty array of <paramref name="length"/> instances.</returns>
        public static Relevance[] Create(int length)
        {
            // Each slot gets its own instance because SetRelevance changes the object in place; a
            // shared instance would merge the ranges of every slot.
            Relevance[] Retval = new Relevance[length];
            for (int Index = 0; Index < length; Index++)
                Retval[Index] = new Relevance();

            return Retval;
        }
    }
}
