/*
 * Links instances of a relationship's source entity to instances of its target entity by
 * evaluating a boolean condition for each source and target pair. Think walks every pair and
 * writes each result into the session's relationship registry. It then sets completeness flags for
 * the forward relationship and its symmetric reverse, and asks the registry to process both.
 * Backward chaining starts from one instance and a direction, binds the two scope ids in nested
 * evaluation contexts, and passes each candidate pair to the condition. The condition and scope
 * ids are set after construction and read by both paths.
 */
using System;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.Lang;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using String = System.String;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using List = Oracle.Determinations.Masquerade.Util.List;
using Set = Oracle.Determinations.Masquerade.Util.Set;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// RelationshipRule defines a condition the relates instances in two entities.
    /// </summary>
    public sealed class RelationshipRule : AbstractRule
    {
        /// <summary>
        /// Null until SetCondition runs. VisitExpressions checks for null, but Think and the
        /// backward chaining methods call it without a check, so it must be set before they run.
        /// </summary>
        private Expression m_Condition;
        private readonly LocalRelationship m_Relationship;
        /// <summary>
        /// Taken from the forward relationship's symmetric relationship. Think records per-target
        /// completeness on it, and reverse backward chaining starts from its source entity.
        /// </summary>
        private readonly LocalRelationship m_ReverseRelationship;
        /// <summary>
        /// Both ids stay null until their setters run. In Think a null source id means no source
        /// context is built, and a null target id makes the target context reuse the source
        /// context.
        /// </summary>
        private string sourceScopeId = null;
        private string targetScopeId = null;

        /// <summary>
        /// The base class gets the rulebase's global entity, not either end of the relationship, so
        /// the rule is owned at global level.
        /// </summary>
        public RelationshipRule(LocalRelationship relationship) :
        base((global::Oracle.Determinations.Engine.Local.LocalEntity)
        relationship.GetSourceEntity().GetRulebase().GetGlobalEntity())
        {
            m_Relationship = relationship;
            m_ReverseRelationship =
                (LocalRelationship) relationship.GetSymmetricRelationship();
        }

        public LocalRelationship GetRelationship()
        {
            return m_Relationship;
        }
            

        /// <summary>
        /// Both directions are reported as proved, because Think writes targets and completeness
        /// for the forward and the reverse relationship.
        /// </summary>
        public override Oracle.Determinations.Masquerade.Util.List GetProvedObjects()
        {
            return Arrays.AsList(m_Relationship, m_ReverseRelationship);
        }

        public string GetSourceScopeId()
        {
            return sourceScopeId;
        }

        public string GetTargetScopeId()
        {
            return targetScopeId;
        }

        public void SetSourceScopeId(string sourceScopeId)
        {
            // An empty id is rejected with IllegalArgumentException, and the previous value is
            // kept.
            if (sourceScopeId.Length == 0)
            {
                throw new IllegalArgumentException("Source scope id must be non-empty");
            }
            this.sourceScopeId = sourceScopeId;
        }

        public void SetTargetScopeId(string targetScopeId)
        {
            if (targetScopeId.Length == 0)
            {
                throw new IllegalArgumentException("Target scope id must be non-empty");
            }
            this.targetScopeId = targetScopeId;
        }

        /// <summary>
        /// Returns the same forward relationship as GetRelationship.
        /// </summary>
        internal LocalRelationship GetConcludingRelationship()
        {
            return m_Relationship;
        }

        public override void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter,
                                           Relevance ruleRelevance)
        {
            // This rule backward chains only through the relationship entry points, so the plain
            // attribute entry point always throws.
            throw new IllegalArgumentException("");
        }

        public override void BackwardChainRelationship(
            LocalEntityInstance instance,
            LocalRelationship relationship,
            BackwardChainReporter reporter,
            Relevance ruleRelevance)
        {
            LocalSession session = instance.GetLocalSession();

            // The requested relationship's direction picks the branch. A non-primary request
            // chains containment of the forward source entity and then runs the reverse branch. A
            // primary request chains containment of the forward target entity and then runs the
            // forward branch.
            if (!relationship.IsPrimaryDirection())
            {
                ((LocalEntity) m_Relationship.GetSourceEntity()).BackwardChainContainment(session,
                                                                          reporter,
                                                                          ruleRelevance);
                BackwardChainInternal(instance,
                                      reporter,
                                      ruleRelevance,
                                      true);
            }
            else
            {
                ((LocalEntity) m_Relationship.GetTargetEntity()).BackwardChainContainment(session,
                                                                          reporter,
                                                                          ruleRelevance);
                BackwardChainInternal(instance,
                                      reporter,
                                      ruleRelevance,
                                      false);
            }
        }

        public void BackwardChainRelationshipItem(LocalEntityInstance instance,
                                                  LocalEntityInstance target,
                                                  Relationship relationship,
                                                  BackwardChainReporter reporter,
                                                  Relevance ruleRelevance)

        {                   
            LocalSession session = instance.GetLocalSession ();

            // Same direction choice as BackwardChainRelationship, but for one fixed pair and
            // without containment chaining.
            if (!relationship.IsPrimaryDirection())
            {
                BackwardChainInternalItem(instance,
                                          target,
                                          reporter,
                                          ruleRelevance,
                                          true);
            }
            else
            {
                BackwardChainInternalItem (instance,
                                           target,
                                           reporter,
                                           ruleRelevance,
                                           false);
            }
        }

        /// <summary>
        /// In reverse mode the instance belongs to the reverse relationship's source entity, which
        /// is the forward target. Each candidate is then a forward source. In forward mode the
        /// instance must belong to the forward source entity. A mismatch of entity throws in either
        /// mode.
        /// </summary>
        private void BackwardChainInternal(LocalEntityInstance instance,
                                          BackwardChainReporter reporter,
                                          Relevance ruleRelevance,
                                          bool reverse)
        {
            if (reverse)
            {
                Entity e = m_ReverseRelationship.GetSourceEntity();

                if (e != instance.GetEntity())
                    throw new IllegalArgumentException("Entity instance does not match expected entity");

                // With reporter flags ALL or ALL_WITH_RELEVANCE, or while the relationship is
                // still unknown for this instance, every instance of the other entity is a
                // candidate. Otherwise only recorded targets are chained.
                if (reporter.GetFlags() == BackwardChainFlags.ALL ||
                    reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE ||
                    !m_ReverseRelationship.IsKnown(instance))
                {

                    Iterator it = m_ReverseRelationship.GetTargetEntity().GetEntityInstances(
                        instance.GetSession ()).Iterator();

                    while (it.HasNext())
                    {
                        LocalEntityInstance target = (LocalEntityInstance) it.Next();

                        // The forward source, here the iterated candidate, is bound under
                        // sourceScopeId. The context for targetScopeId is nested inside it and
                        // binds the queried instance, so the condition can resolve both sides.
                        EvaluationContext sourceScope = new EvaluationContext(null, sourceScopeId, target);
                        EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, instance);

                        // The instance is the forward target, which matches Think evaluating the
                        // condition against the target.
                        m_Condition.BackwardChain(targetScope, instance, reporter, ruleRelevance);
                    }

                    return;
                }
                else if (m_ReverseRelationship.IsKnown(instance))
                {
                    List targets = m_ReverseRelationship.GetAllTargets(instance);
                    int size = targets.Size();

                    // If the relationship is known but has no targets, the known-not-targets are
                    // chained instead. Example: known targets {a, b} chains two pairs, while an
                    // empty list with known-not-targets {c} chains only the pair with c.
                    if (size == 0)
                    {
                        targets = m_ReverseRelationship.GetKnownNotTargets(instance);
                        size = targets.Size();
                    }

                    for (int i = 0; i < size; i++) {
                        LocalEntityInstance target = (LocalEntityInstance) targets.Get(i);

                        EvaluationContext sourceScope = new EvaluationContext(null, sourceScopeId, target);
                        EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, instance);

                        m_Condition.BackwardChain(targetScope, instance, reporter, ruleRelevance);
                    }

                    return;
                }
            }
            else
            {
                Entity first = m_Relationship.GetSourceEntity();

                if (first != instance.GetEntity())
                    throw new IllegalArgumentException(
                        "Entity instance does not match expected entity");

                // In forward mode the source side is always the queried instance, so a single
                // source context is built outside the loops and shared by every target context.
                EvaluationContext sourceScope = new EvaluationContext(null, sourceScopeId, instance);

                if (reporter.GetFlags() == BackwardChainFlags.ALL ||
                    reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE ||
                    !m_Relationship.IsKnown(instance))
                {
                    Iterator it = m_Relationship.GetTargetEntity().GetEntityInstances(
                        instance.GetSession ()).Iterator();

                    while (it.HasNext())
                    {
                        LocalEntityInstance target = (LocalEntityInstance) it.Next();

                        EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, target);
                        // The condition is chained against the target instance, the same instance
                        // Think evaluates the condition against.
                        m_Condition.BackwardChain(targetScope, target, reporter, ruleRelevance);
                    }

                    return;
                }
                else if (m_Relationship.IsKnown(instance))
                {
                    List targets = m_Relationship.GetAllTargets(instance);
                    int size = targets.Size();

                    // Same fallback as the reverse branch: with no recorded targets, the pairs
                    // that made the relationship false are chained.
                    if (size == 0) {
                        targets = m_Relationship.GetKnownNotTargets(instance);
                        size = targets.Size();
                    }

                    for (int i = 0; i < size; i++) {
                        LocalEntityInstance target = (LocalEntityInstance) targets.Get(i);
                        EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, target);

                        m_Condition.BackwardChain(targetScope, target, reporter, ruleRelevance);
                    }
                }
            }
    }

        /// <summary>
        /// Chains the condition for exactly one pair. instance is the instance asked about and
        /// instance2 is the other end. In reverse mode instance2 is bound as the forward source,
        /// and in forward mode it is bound as the target.
        /// </summary>
        private void BackwardChainInternalItem(LocalEntityInstance instance,
                                               LocalEntityInstance instance2,
                                               BackwardChainReporter reporter,
                                               Relevance ruleRelevance,
                                               bool reverse)
        {
            if (reverse)
            {
                Entity e = m_ReverseRelationship.GetSourceEntity();

                if (e != instance.GetEntity())
                    throw new IllegalArgumentException("Entity instance does not match expected entity");

                EvaluationContext sourceScope = new EvaluationContext(null, sourceScopeId, instance2);
                EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, instance);

                m_Condition.BackwardChain(targetScope, instance, reporter, ruleRelevance);
            }
            else
            {
                Entity first = m_Relationship.GetSourceEntity();

                if (first != instance.GetEntity())
                    throw new IllegalArgumentException(
                        "Entity instance does not match expected entity");

                EvaluationContext sourceScope = new EvaluationContext(null, sourceScopeId, instance);
                EvaluationContext targetScope = new EvaluationContext(sourceScope, targetScopeId, instance2);

                m_Condition.BackwardChain(targetScope, instance2, reporter, ruleRelevance);
            }
        }


        /// <summary>
        /// Visits the condition when one is set, then the containment of both the source and the
        /// target entity.
        /// </summary>
        public override void VisitExpressions(
            ExpressionVisitor visitor, object arg)
        {
            if (m_Condition != null)
            {
                visitor.VisitExpression(m_Condition, arg);
            }

            ExpressionUtils.VisitContainment(visitor,
                                             m_Relationship.GetSourceEntity(), arg);
            ExpressionUtils
            .VisitContainment(visitor,
                              m_Relationship.GetTargetEntity(), arg);
        }

        public Expression GetCondition()
        {
            return m_Condition;
        }

        /// <summary>
        /// Only expressions whose value type is boolean are accepted, because Think treats the
        /// result as true, uncertain or null.
        /// </summary>
        public void SetCondition(Expression condition)
        {
            if (condition.GetValueType() != HaleyType.BOOLEAN)
            {
                throw new IllegalArgumentException(
                    "Relationship rule expression must return a boolean value");
            }

            m_Condition = condition;
        }

        /// <summary>
        /// Session-wide evaluation. The outer loop records forward targets and completeness for
        /// each source. A second loop then derives reverse completeness for each target from the
        /// two sets collected along the way.
        /// </summary>
        public override void Think(LocalSession session, List instances)
        {
            RelationshipRegistry registry = session.GetRelationships();
            // source_complete holds targets that evaluated to null for at least one source.
            // unc_complete holds targets that evaluated uncertain for at least one source.
            Set source_complete = new HashSet();
            Set unc_complete = new HashSet();

            Entity sourceEntity = m_Relationship.GetSourceEntity();

            Iterator it = sourceEntity.GetEntityInstances(session).Iterator();

            while (it.HasNext())
            {
                LocalEntityInstance source = (LocalEntityInstance) it.Next();

                EvaluationContext sourceScope = sourceScopeId == null
                                                    ? null
                                                    : new EvaluationContext(null, sourceScopeId, source);

                // A source's target list can be complete only if the target entity has been
                // collected. Otherwise completeness starts as null and stays null.
                Object complete = session.IsEntityCollected(m_Relationship.GetTargetEntity())
                                      ? Boolean.TRUE
                                      : null;

                Iterator iter = m_Relationship.GetTargetEntity().GetEntityInstances(session).Iterator();

                while (iter.HasNext()) 
                {
                    LocalEntityInstance target = (LocalEntityInstance) iter.Next();

                    EvaluationContext targetScope =
                        targetScopeId == null ? sourceScope : new EvaluationContext(sourceScope,
                                                                                    targetScopeId,
                                                                                    target);

                    Object condition = m_Condition.Evaluate(targetScope, target);

                    // A null result counts as false. The pair is removed and this source's
                    // completeness drops to null.
                    if (condition == null)
                    {
                        // Mark as false.
                        registry.RemoveTarget(m_Relationship, source, target);
                        source_complete.Add(target);
                        complete = null;
                    }
                    else
                    {
                        // Mark as true or uncertain.
                        registry.SetTarget(m_Relationship, source,
                                           target, condition);

                        // Only TRUE is downgraded to uncertain, so a null set by an earlier false
                        // pair stays null. Example: results true, null, uncertain give TRUE, then
                        // null, then still null.
                        if (condition == Uncertain.INSTANCE)
                        {
                            unc_complete.Add(target);

                            if (complete == Boolean.TRUE)
                            {
                                complete = Uncertain.INSTANCE;
                            }
                        }
                    }
                }

                // Written once per source after all its targets, with the final value of complete.
                registry.SetComplete(m_Relationship, source, complete);
            }

            // Reverse completeness for each target: null if the source entity isn't collected or
            // the target was false for any source, Uncertain if it was uncertain for any source,
            // otherwise TRUE. Example: a target false for s1 and true for s2 gets null.
            Iterator target_it = m_Relationship.GetTargetEntity()
                .GetEntityInstances(session).Iterator();

            while (target_it.HasNext())
            {
                LocalEntityInstance target = (LocalEntityInstance) target_it.Next();
                Object complete;

                if (!session.IsEntityCollected(m_Relationship.GetSourceEntity())
                    || source_complete.Contains(target))
                {
                    complete = null;
                }
                else if (unc_complete.Contains(target))
                {
                    complete = Uncertain.INSTANCE;
                }
                else
                {
                    complete = Boolean.TRUE;
                }

                registry.SetComplete(m_ReverseRelationship, target, complete);
            }

            // Both directions are processed only after every target and completeness flag has been
            // written.
            registry.ProcessDirtyRelationship(m_Relationship);
            registry.ProcessDirtyRelationship(m_ReverseRelationship);
        }

        /// <summary>
        /// Per-instance thinking does nothing here, because all results come from the session-wide
        /// Think.
        /// </summary>
        protected internal override void Think(LocalEntityInstance instance)
        {
        }

        /// <summary>
        /// True when the target entity on the chosen side is global or already collected in the
        /// source's session.
        /// </summary>
        private bool VerifyTargetCollected(LocalEntityInstance source,
                                              bool reverse)
        {
            Entity targetEntity =
                reverse ? m_ReverseRelationship.GetTargetEntity()
                        : m_Relationship.GetTargetEntity();
            if (targetEntity.IsGlobal())
                return true;
            if (source.GetSession().IsEntityCollected(targetEntity))
                return true;
            return false;
        }

        public override string ToString()
        {
            // Lists the owning entity, both relationships and the condition, for diagnostics.
            return "RelationshipRule { Entity = " + m_Entity + " ; relationship = " + m_Relationship + " ; reverseRelationship = " + m_ReverseRelationship + " ; condition = " + m_Condition + " }";
            
        }
    }
}
