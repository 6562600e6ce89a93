using System;

using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Util.Xml;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine.Analytics
{
    /// <summary>
    /// Represents the evaluation of a particular end-user attribute or relationship.
    /// </summary>
    public class RuleEvaluation 
    {
        /// <summary>
        /// Keyed by marker ID, so reporting the same marker twice keeps only the later
        /// MarkerEvaluation.
        /// </summary>
        private Hashtable m_Evaluation = new Hashtable();
        // hashmap - expression marker ID to corresponding MarkerEvaluation
        // (no MarkerEvaluations for markers that weren't encountered)
        
        internal RuleEvaluation()
        {}
        
        /// <summary>
        /// Called by the reporter during backward chaining; a repeat report for a marker replaces
        /// the earlier evaluation rather than adding to it.
        /// </summary>
        internal virtual void ReportMarker(ExpressionMarker marker, MarkerEvaluation eval)
        {
            m_Evaluation.Put(marker.GetMarkerId(), eval);
        }
        
        /// <summary>
        /// Captures a rule evaluation for the specified attribute for the specified end-user
        /// attribute instance, using the current database values for all source data.
        /// </summary>
        /// <param name="attr">the end-user attribute to evaluate</param>
        /// <param name="instance">the end-user attribute instance used to get the
        /// DB values for the expression on the fly</param>
        /// <returns>the rule evaluation for the attribute instance at the current time</returns>
        public static RuleEvaluation Evaluate(RBAttr attr, EntityInstance instance) 
        {
            // A fresh reporter per call keeps each evaluation's coverage separate from any other
            // evaluation.
            RuleEvaluationReporter coverageReporter = 
                new RuleEvaluationReporter();
            ((LocalAttribute)attr).BackwardChain((LocalEntityInstance)instance, coverageReporter, Relevance.ALWAYS);
            // The casts above require the local engine implementations; any other RBAttr or
            // EntityInstance type throws InvalidCastException.
            return coverageReporter.GetResult();
        }
        
        /// <summary>
        /// Captures a rule evaluation for the specified inferred relationship from the specified end-user
        /// attribute instance, using the current database values for all source data.
        /// </summary>
        /// <param name="rel">the inferred relationship to evaluate</param>
        /// <param name="sourceInstance">the end-user attribute instance used to get the
        /// DB values for the expression on the fly</param>
        /// <returns>the rule evaluation for the attribute instance at the current time</returns>
        public static RuleEvaluation Evaluate(Relationship rel, EntityInstance sourceInstance) 
        {
            RuleEvaluationReporter coverageReporter = 
                new RuleEvaluationReporter();
            // A relationship that is not inferred has no rules to chain through, so the result
            // comes back empty rather than null.
            if (rel.IsInferred()) {
                ((LocalRelationship)rel).BackwardChain((LocalEntityInstance)sourceInstance, 
                                                       coverageReporter, false, false, Relevance.ALWAYS);
            }
            return coverageReporter.GetResult();
        }
        
        /// <summary>
        /// Captures a rule evaluation for the specified inferred relationship from the specified end-user
        /// attribute instance to the specified end-user attribute instance, using the current
        /// database values for all source data.
        /// </summary>
        /// <param name="rel">the inferred relationship to evaluate</param>
        /// <param name="sourceInstance">the source of the relationship tested</param>
        /// <param name="targetInstance">the target instance tested for being related</param>
        /// <returns>the rule evaluation for the attribute instance at the current time</returns>
        public static RuleEvaluation Evaluate(Relationship rel, EntityInstance sourceInstance, EntityInstance targetInstance) 
        {
            RuleEvaluationReporter coverageReporter = 
                new RuleEvaluationReporter();
            // The target is wrapped in one-element arrays so only the link to this single instance
            // is tested, with Relevance.ALWAYS as its relevance.
            if (rel.IsInferred()) {
                ((LocalRelationship)rel).BackwardChainItems((LocalEntityInstance)sourceInstance,
                                                            coverageReporter, false, false, Relevance.ALWAYS, new LocalEntityInstance[] { (LocalEntityInstance)targetInstance }, new Relevance[] { Relevance.ALWAYS});
            }
            return coverageReporter.GetResult();
        }
        
        /// <summary>
        /// Get the evaluation of the expression marker with the specified ID.
        /// </summary>
        /// <param name="markerId">the expression marker ID</param>
        /// <returns>the marker evaluation for the indicated marker,
        /// or <code>null</code> if the marker was not encountered
        /// in this evaluation</returns>
        public virtual MarkerEvaluation GetMarkerEvaluation(String markerId) 
        {
            // Returns null both for an unknown ID and for a marker that was never reached.
            return (MarkerEvaluation)m_Evaluation.Get(markerId);
        }

        /// <summary>
        /// Get the IDs of expression markers for which this evaluation represents coverage data.
        /// </summary>
        /// <returns>set of the markers for which this object 
        /// represents coverage data</returns>
        public virtual Set GetMarkers() 
        {
            // This is the live key set of the internal table, so changes through it would change
            // this evaluation.
            return m_Evaluation.KeySet();
        }

        /// <summary>
        /// Write a rule evaluation to the specified stream.
        /// </summary>
        /// <param name="resultWriter">the destination stream</param>
        public virtual void Write(XMLStreamWriter resultWriter) 
        {
            resultWriter.WriteStartElement("rule-evaluation");
            // Markers are written in hash-table order, so the element order in the output is not
            // stable and readers must not depend on it.
            Iterator i = m_Evaluation.KeySet().Iterator();
            while (i.HasNext()) {
                Object markerId = i.Next();
                resultWriter.WriteStartElement("marker");
                // The cast assumes every key is a string, which holds for IDs added by Read;
                // ReportMarker stores whatever GetMarkerId returns.
                resultWriter.WriteAttribute("id", (string)markerId);
                MarkerEvaluation markerEvaluation = (MarkerEvaluation) m_Evaluation.Get(markerId);
                // The marker evaluation writes its own content inside the marker element, so Read
                // must hand the same walker to MarkerEvaluation.Read.
                markerEvaluation.Write(resultWriter);
                resultWriter.WriteEndElement();
            }
            resultWriter.WriteEndElement();
        }

        /// <summary>
        /// Read a rule evaluation from the specified input.
        /// </summary>
        /// <param name="reader">the source reader</param>
        public static RuleEvaluation Read(Reader reader) 
        {
            RuleEvaluation result = new RuleEvaluation();
            XMLWalker xmlWalker = new XMLWalker(reader);
            // The root element must be present; zero marker elements gives an empty evaluation.
            xmlWalker.EnterRequiredElement("rule-evaluation");
            while (xmlWalker.EnterElement("marker")) {
                String markerId = xmlWalker.GetAttribute("id");
                MarkerEvaluation evaluation = MarkerEvaluation.Read(xmlWalker);
                // A duplicate marker ID in the input keeps the last one read.
                result.m_Evaluation.Put(markerId, evaluation);
                // Leaves each marker before looking for the next one, so the loop moves through
                // siblings and does not descend.
                xmlWalker.LeaveElement();
            }
            // Closes rule-evaluation after the last marker, matching the single start element that
            // Write emits.
            xmlWalker.LeaveElement();
            return result;
        }
    }
}
