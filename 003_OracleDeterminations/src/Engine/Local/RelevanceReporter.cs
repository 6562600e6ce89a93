/*
 * Backward-chain reporter that records in a RelevanceReport which attributes and relationships the
 * chain reaches on each entity instance, creating entity and instance entries on first use.
 * Silent, invisible and relevance arguments are ignored; only reachability is kept. Enter methods
 * return false for an item already marked and true after marking it the first time. Item-level and
 * expression hooks always return true and record nothing.
 */
using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{

    /// <summary>
    /// A <seealso cref="BackwardChainReporter"/> marking relevant data.
    /// </summary>
    public sealed class RelevanceReporter : BackwardChainReporter
    {

        /// <summary>
        /// Report supplied by the caller and filled in place, so the caller reads the results from
        /// its own object.
        /// </summary>
        private RelevanceReport relevantData;

        public RelevanceReporter(RelevanceReport relevantData)
        {
            this.relevantData = relevantData;
        }

        /// <summary>
        /// Nothing is tracked per chain; results accumulate across chains in the same report.
        /// </summary>
        public void StartBackwardChain(LocalEntityInstance instance)
        {
            // noop
        }

        public void EndBackwardChain()
        {
            // noop
        }

        /// <summary>
        /// Marks unconditionally, even if already relevant; sub-expressions, invisibility and
        /// relevance are not used.
        /// </summary>
        public void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Eval.Expression[] subExpressions, bool invisible, Relevance relevance)
        {
            EntityRelevance er = relevantData.GetOrCreateEntity(instance.GetEntity());
            EntityInstanceRelevance eir = er.GetOrCreateInstance(instance);
            eir.SetRelationshipRelevant(relationship);
        }

        public bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance)
        {
            EntityRelevance er = relevantData.GetOrCreateEntity(instance.GetEntity());
            EntityInstanceRelevance eir = er.GetOrCreateInstance(instance);

            // Check before set: a second visit to the same relationship on the same instance
            // returns false and changes nothing.
            if (eir.IsRelationshipRelevant(relationship))
            {
                return false;
            }
            eir.SetRelationshipRelevant(relationship);

            return true;
        }

        public void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible)
        {
        }

        public void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance)
        {
            EntityRelevance er = relevantData.GetOrCreateEntity(instance.GetEntity());
            EntityInstanceRelevance eir = er.GetOrCreateInstance(instance);
            eir.SetAttributeRelevant(attr);
        }

        public bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Relevance relevance)
        {
            EntityRelevance er = relevantData.GetOrCreateEntity(instance.GetEntity());
            EntityInstanceRelevance eir = er.GetOrCreateInstance(instance);

            // Same check-then-set rule as relationships, applied per attribute on each instance.
            if (eir.IsAttributeRelevant(attr))
            {
                return false;
            }
            eir.SetAttributeRelevant(attr);

            return true;
        }

        public void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible)
        {
        }

        public void MarkExpressionFailure(LocalEntityInstance instance)
        {
        }

        /// <summary>
        /// Reports the RELEVANT flag set to the backward chain.
        /// </summary>
        public BackwardChainFlags GetFlags()
        {
            return BackwardChainFlags.RELEVANT;
        }

        /// <summary>
        /// Individual relationship targets are always entered and never recorded; relevance is kept
        /// at relationship level only.
        /// </summary>
        public bool EnterRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance)
        {
            return true;
        }

        public void LeaveRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible)
        {
        }

        public bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext, Relevance relevance)
        {
            return true;
        }

        public void LeaveExpression()
        {
        }
    }
}
