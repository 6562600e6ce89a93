/*
 * Searches a backward chain for the first attribute or relationship instance that still needs an
 * answer, and keeps it as the next question. StartBackwardChain clears the previous result. The
 * Enter methods decide whether the chain descends, and the Mark methods set the question at most
 * once per chain. Two parallel stacks record the instance and the attribute or relationship
 * currently entered, so a pair that is already on the path is not entered again. Once a question
 * is found, every Enter call returns false, which cuts off the rest of the search.
 */
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{
    internal sealed class NextQuestionReporter : BackwardChainReporter {
        private LocalQuestion m_Question;
        /// <summary>
        /// Entries at the same index of the two stacks form one entered pair of instance and
        /// attribute or relationship; the two stacks are pushed and popped together.
        /// </summary>
        private readonly ArrayList m_EnterEIStack;
        private readonly ArrayList m_EnterObjStack;
        
        internal NextQuestionReporter() {
            m_EnterEIStack = new ArrayList();
            m_EnterObjStack = new ArrayList();
        }
        
        #region BackwardChainReporter methods
        
        /// <summary>
        /// Only the question is reset here; the stacks are not cleared, so they depend on Enter and
        /// Leave calls staying balanced.
        /// </summary>
        public void StartBackwardChain(LocalEntityInstance instance) {
            m_Question = null;
        }
        
        public void EndBackwardChain() {
        }
        
        public BackwardChainFlags GetFlags() {
            return BackwardChainFlags.RELEVANT;
        }
        
        public bool EnterRelationshipInstance(LocalEntityInstance instance, 
                                LocalRelationship relationship, 
                                bool silent, 
                                bool invisible, 
                                Relevance expressionRelevance) {
            if (m_Question != null) {
                return false;
            }
            // Reference comparison against each stacked pair stops a recursive rule path from
            // entering the same relationship instance twice.
            for (int i = 0; i < m_EnterEIStack.Size(); i++) {
                if (relationship == m_EnterObjStack.Get(i) &&
                    instance == m_EnterEIStack.Get(i)) {
                    return false;
                }
            }
            m_EnterEIStack.Add(instance);
            m_EnterObjStack.Add(relationship);
            return true;
        }

        public void LeaveRelationshipInstance(LocalEntityInstance instance, 
                                LocalRelationship relationship, 
                                bool silent, 
                                bool invisible) {
            // Pops the top pair. This assumes the Leave matches an Enter that returned true and
            // therefore pushed that pair.
            m_EnterEIStack.Remove(m_EnterEIStack.Size() - 1);
            m_EnterObjStack.Remove(m_EnterObjStack.Size() - 1);
        }
        
        public bool EnterAttributeInstance(LocalEntityInstance instance,
                                        LocalAttribute attr,
                                        bool silent,
                                        bool invisible,
                                        Relevance relevance) {
            if (m_Question != null) {
                return false;
            }
            for (int i = 0; i < m_EnterEIStack.Size(); i++) {
                if (attr == m_EnterObjStack.Get(i) &&
                    instance == m_EnterEIStack.Get(i)) {
                    return false;
                }
            }
            // An attribute with an influencing heuristic rule is not descended into. It is marked
            // directly, so it can become the question itself.
            if (attr.HasInfluencingHeuristicRule()) {
                MarkAttributeInstance(instance, attr, invisible, relevance);
                return false;
            }
            // An attribute that can never be unknown for this instance cannot produce a question,
            // so its subtree is skipped.
            if (!attr.IsEverUnknown(instance)) {
                return false;
            }
            m_EnterEIStack.Add(instance);
            m_EnterObjStack.Add(attr);
            return true;
        }

        public void LeaveAttributeInstance(LocalEntityInstance instance, 
                                        LocalAttribute attr, 
                                        bool silent, 
                                        bool invisible) {
            // Pops the pair pushed by the matching EnterAttributeInstance; an Enter that returned
            // false pushed nothing.
            m_EnterEIStack.Remove(m_EnterEIStack.Size() - 1);
            m_EnterObjStack.Remove(m_EnterObjStack.Size() - 1);
        }
        
        public void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance) {
            // Only the first qualifying attribute wins; later marks in the same chain change
            // nothing.
            if (m_Question == null && attr.IsEverUnknown(instance)) {
                m_Question = new LocalQuestion(attr, instance);
            }
        }
        
        public void MarkRelationshipInstance(LocalEntityInstance instance,
                LocalRelationship relationship,
                Expression[] subExpressions,
                bool invisible,
                Relevance expressionRelevance) {
            // A relationship qualifies only if it is not known, not inferred and not uncertain for
            // the instance.
            if (m_Question == null && !relationship.IsKnown(instance) && !relationship.IsInferred() && !relationship.IsUncertain(instance)) {
                m_Question = new LocalQuestion(instance, relationship);
            }
        }
        
        public void MarkExpressionFailure(LocalEntityInstance instance) {
        }
        
        #endregion
        
        internal LocalQuestion GetQuestion() {
            return m_Question;
        }
        
        #region LightningReporter methods
        
        /// <summary>
        /// Relationship targets and expressions are always entered and never pushed, so they affect
        /// neither the stacks nor the question.
        /// </summary>
        public bool EnterRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance) {
            return true;
        }
        
        public void LeaveRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible) {
        }
        
        public bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext, Relevance relevance) {
            return true;
        }
        
        public void LeaveExpression() {
        }
        #endregion
    }
}
