/*
 * Records what backward chaining reaches, so the report can be read afterwards: the values seen
 * for each marked expression, the entity instances that reach each attribute or relationship, and,
 * per relationship and source instance, the targets visited. The chaining code calls the Enter
 * methods as it walks; each lazily creates the set for its key and then adds to it. Every Leave,
 * Mark and Start/End hook does nothing, so the four maps only grow during a run. The getters
 * return the live maps' keys and sets.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Analytics {
    /// <summary>
    /// A simple visitor that builds a report of the relevant subset of
    /// attributes and relationships.
    /// </summary>
    internal class CoverageReporter : BackwardChainReporter {
        /// <summary>
        /// Expression -> set of relevant values
        /// </summary>
        private readonly Map m_RelevantExpressionValues = new HashMap();

        /// <summary>
        /// Attribute -> set of relevant values
        /// </summary>
        private readonly Map m_RelevantAttributes = new HashMap();

        /// <summary>
        /// Relationship -> set of relevant instances
        /// </summary>
        private readonly Map m_RelevantRelationships = new HashMap();

        /// <summary>
        /// Relationship -> Instance -> set of targets that were visited
        /// </summary>
        private readonly Map m_VisitedRelationshipTargets = new HashMap();

        internal CoverageReporter() {
        }

        /// <summary>
        /// Keys are the expressions passed to EnterExpression; an expression never entered is
        /// absent.
        /// </summary>
        public virtual Collection GetRelevantExpressions() {
            return m_RelevantExpressionValues.KeySet();
        }

        /// <summary>
        /// Returns null for an expression that was never entered.
        /// </summary>
        public virtual Set GetRelevantValues(ExpressionMarker expr) {
            return (Set)m_RelevantExpressionValues.Get(expr);
        }

        public virtual Collection GetRelevantAttributes() {
            return m_RelevantAttributes.KeySet();
        }

        /// <summary>
        /// The set holds the entity instances added by EnterAttributeInstance, keyed by the
        /// attribute object; null if none was entered.
        /// </summary>
        public virtual Set GetRelevantValues(RBAttr attribute) {
            return (Set)m_RelevantAttributes.Get(attribute);
        }

        /// <summary>
        /// The expression is evaluated on entry, before its child is chained, so the recorded value
        /// is the one for this instance at that moment.
        /// </summary>
        public virtual bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance,
            EvaluationContext evalContext, Relevance relevance) {
            object value = expr.Evaluate(evalContext, instance);
            NotifyIsRelevant(expr, instance, value);
            // Always true, so ExpressionMarker.BackwardChain always goes on into the child and
            // then calls LeaveExpression.
            return true;
        }

        public virtual void LeaveExpression() {
        }

        /// <summary>
        /// A temporal value is split into its period values, each recorded by a recursive call. For
        /// example, a condition whose periods hold true then false records both true and false.
        /// </summary>
        private void NotifyIsRelevant(ExpressionMarker expr, LocalEntityInstance instance, object value) {
            if (value is TemporalValue) {
                TemporalValue tval = (TemporalValue)value;
                for (int i = 0; i < tval.Size(); i++)
                    NotifyIsRelevant(expr, instance, tval.GetValue(i));
            } else {
                Set set = (Set)m_RelevantExpressionValues.Get(expr);
                if (set == null) {
                    set = new HashSet();
                    m_RelevantExpressionValues.Put(expr, set);
                }
                // Conditions keep their actual value. Other expressions record only whether they
                // were defined: values 5 and 7 both become TRUE, giving the set {TRUE}, while a
                // null is kept as null.
                bool isCondition = expr.IsCondition();
                if (isCondition) {
                    // This expression is required to be well-defined... i.e. no
                    // nulls. Therefore just record the value.
                    set.Add(value);
                } else if (value == null) {
                    // This is an expression that doesn't necessarily have to be
                    // well-defined instance level.
                    set.Add(null);
                } else {
                    // This is an expression that doesn't necessarily have to be
                    // well-defined instance level, but can't be null for this
                    // instance.
                    set.Add(Boolean.TRUE);
                }
            }
        }

        /// <summary>
        /// Asks the chaining code for the RELEVANT flag alone.
        /// </summary>
        public virtual BackwardChainFlags GetFlags() {
            // "Relevant entity instances" plus..
            return BackwardChainFlags.RELEVANT;
        }

        public virtual void StartBackwardChain(LocalEntityInstance instance) {
        }

        public virtual void EndBackwardChain() {
        }

        public virtual void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship,
            Expression[] subExpressions, bool invisible, Relevance relevance) {
        }

        /// <summary>
        /// Returns true only the first time this instance is added for the relationship. A repeat
        /// visit returns false, which the caller can use to avoid re-entering the same instance.
        /// </summary>
        public virtual bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship,
                bool silent, bool invisible, Relevance relevance) {
            Set set = (Set)m_RelevantRelationships.Get(relationship);
            if (set == null) {
                set = new HashSet();
                m_RelevantRelationships.Put(relationship, set);
            }
            return set.Add(instance);
        }

        /// <summary>
        /// Two-level map: relationship, then source instance, then the set of targets. The result
        /// is true only for a target not yet recorded for that source through that relationship.
        /// </summary>
        public virtual bool EnterRelationshipInstanceItem(LocalEntityInstance instance,
            LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible,
             Relevance relevance) {
            Map visitedTargets = (Map)m_VisitedRelationshipTargets.Get(relationship);
            if (visitedTargets == null) {
                visitedTargets = new HashMap();
                m_VisitedRelationshipTargets.Put(relationship, visitedTargets);
            }
            Set targets = (Set)visitedTargets.Get(instance);
            if (targets == null) {
                targets = new HashSet();
                visitedTargets.Put(instance, targets);
            }
            return targets.Add(target);
        }

        /// <summary>
        /// Keyed by the LocalAttribute; returns false when the instance was already recorded for
        /// the attribute.
        /// </summary>
        public virtual bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr,
            bool silent, bool invisible, Relevance relevance) {

            Set set = (Set)m_RelevantAttributes.Get(attr);
            if (set == null) {
                set = new HashSet();
                m_RelevantAttributes.Put(attr, set);
            }
            return set.Add(instance);
        }

        public virtual void LeaveRelationshipInstance(LocalEntityInstance instance,
            LocalRelationship relationship, bool silent, bool invisible) {
        }

        public virtual void LeaveRelationshipInstanceItem(LocalEntityInstance instance,
            LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible) {
        }

        /// <summary>
        /// Called when an attribute instance is marked; nothing is recorded here.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="attr"></param>
        /// <param name="invisible"></param>
        /// <param name="relevance"></param>
        public virtual void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr,
            bool invisible, Relevance relevance) {
        }

        public virtual void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent,
            bool invisible) {
        }

        public virtual void MarkExpressionFailure(LocalEntityInstance instance) {
        }
    }
}
