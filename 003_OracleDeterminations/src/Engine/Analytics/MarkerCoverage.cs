using System;

using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util;

namespace Oracle.Determinations.Engine.Analytics
{
    /// <summary>
    /// Represents the coverage of a particular <code>ExpressionMarker</code>.
    /// </summary>
    public class MarkerCoverage 
    {
        private String m_ExpressionMarkerId;
        /// <summary>
        /// Keyed by the fact value itself, so lookups depend on that value's Equals and
        /// GetHashCode.
        /// </summary>
        private Map m_RelevantValues = new HashMap();
        // hashmap - relevant value to corresponding ValueCoverage
        
        internal MarkerCoverage(String expressionMarkerId) 
        {
            m_ExpressionMarkerId = expressionMarkerId;
        }
        
        /// <summary>
        /// Counts each time a value is reported: reporting "A" three times leaves one ValueCoverage
        /// for "A" whose count has gone up three times.
        /// </summary>
        internal virtual void AddRelevantValue(Object val) 
        {
            ValueCoverage valCoverage = (ValueCoverage) m_RelevantValues.Get(val);
            if (valCoverage == null) {
                valCoverage = new ValueCoverage(val);
                m_RelevantValues.Put(val, valCoverage);
            }
            valCoverage.Increment();
        }
        
        /// <summary>
        /// Test whether or not this coverage has relevant data for a particular value
        /// of the fact that is the subject of an expression marker.
        /// </summary>
        /// <param name="val">the value to check</param>
        /// <returns><code>true</code> if and only if the 
        /// expression coverage represents relevant data for the
        /// specified model fact value</returns>
        public virtual bool Contains(Object val) 
        {
            return m_RelevantValues.ContainsKey(val);
        }
        
        /// <summary>
        /// Get the expression marker to which this coverage pertains.
        /// </summary>
        /// <returns>ID of the relevant expression marker</returns>
        public virtual String GetMarkerId() 
        {
            return m_ExpressionMarkerId;
        }
        
        /// <summary>
        /// Gets the model fact values that are relevant for this coverage object.
        /// </summary>
        /// <returns>relevant value collection.
        /// The returned collection is read-only.</returns>
        public virtual Collection GetRelevantValues() 
        {
            // The wrapper stops changes to the collection but still exposes the live ValueCoverage
            // objects.
            return Collections.UnmodifiableCollection(m_RelevantValues.Values());
        }

        /// <summary>
        /// Merge a number of expression coverage objects for the same marker
        /// into an aggregate coverage.
        /// </summary>
        /// <param name="markers">array of coverages to merge</param>
        /// <returns><c>MarkerCoverage</c> that is the aggregate of the
        /// input coverage objects</returns>
        /// <exception cref="IllegalArgumentException">if the array does not
        /// contain any coverage objects</exception>
        public static MarkerCoverage Merge(MarkerCoverage[] markers) 
        {
            // A null array throws on Length before this check is reached.
            if (markers.Length == 0) {
                throw new IllegalArgumentException("must supply at least one expression coverage to merge");
            }
            
            // The result takes the first coverage's marker ID; the IDs of the other inputs are
            // never compared.
            MarkerCoverage resultCov = new MarkerCoverage(markers[0].m_ExpressionMarkerId);
            
            for (int i = 0; i < markers.Length; i++) {
                Iterator itr = markers[i].m_RelevantValues.KeySet().Iterator();
                while (itr.HasNext()) {
                    Object val = itr.Next();
                    ValueCoverage resCov = (ValueCoverage)resultCov.m_RelevantValues.Get(val);
                    ValueCoverage newCov = (ValueCoverage)markers[i].m_RelevantValues.Get(val);
                    if (resCov == null) {
                        // The first ValueCoverage seen for a value is stored as the same object,
                        // not a copy, so the result can share it with an input.
                        resultCov.m_RelevantValues.Put(val, newCov);
                    } else {
                        // When several inputs hold the same value, their coverages are folded
                        // pairwise into a single ValueCoverage.
                        resultCov.m_RelevantValues.Put(val, ValueCoverage.Merge(new ValueCoverage[] { resCov, newCov }));
                    }
                }
            }

            return resultCov;
        }
        
        internal virtual void Write(DataOutput output) 
        {
            output.WriteUTF(m_ExpressionMarkerId);
            int size = m_RelevantValues.Size();
            // The count comes before the entries so Read knows how many ValueCoverage records
            // follow.
            output.WriteInt(size);
            Iterator iter = m_RelevantValues.KeySet().Iterator();
            while (iter.HasNext()) {
                ValueCoverage vc = (ValueCoverage)m_RelevantValues.Get(iter.Next());
                // Only the ValueCoverage is written; each one has to carry its own value, because
                // Read takes the key back from it.
                vc.Write(output);
            }
        }

        internal static MarkerCoverage Read(DataInput input) 
        {
            String markerId = input.ReadUTF();
            MarkerCoverage mc = new MarkerCoverage(markerId);
            int size = input.ReadInt();
            for (int i = 0; i < size; i++) {
                ValueCoverage vc = ValueCoverage.Read(input);
                // Keys are rebuilt from each coverage's Value(), so duplicate values in the stream
                // collapse into the last one read.
                mc.m_RelevantValues.Put(vc.Value(), vc);
            }
            return mc;
        }
    }
}
