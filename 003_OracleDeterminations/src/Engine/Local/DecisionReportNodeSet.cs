using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using List = Oracle.Determinations.Masquerade.Util.List;

namespace Oracle.Determinations.Engine.Local
{
    internal sealed class DecisionReportNodeSet : Serializable, ICloneable
    {
        internal DecisionReportNodeSet()
        {
            m_Nodes = new ArrayList();
        }

        /**
         * Lets clients of this class add an entry to the decision report, returning the
         * node identifier (0-based index) for that entry.
         */
        internal int AddEntry(LocalDecisionReportNode node)
        {
            int i = m_Nodes.Size();
            m_Nodes.Add(node);
            return i;
        }

        internal int Size()
        {
            return m_Nodes.Size();
        }


        #region ICloneable implementation
        /// <summary>
        /// Creates and returns a copy of this object
        /// </summary>
        /// <returns>A copy of this object</returns>
        public Object Clone()
        {
            // MemberwiseClone is shallow: the clone shares the same node list, so adding to either
            // one shows in both.
            return MemberwiseClone();
        }
        #endregion

        private readonly List m_Nodes;
    }
}
