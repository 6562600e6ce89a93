/*
 * Boolean premise that tests whether a relationship links two instances: the instance being
 * evaluated and one fetched from the evaluation context by scope name. The scope-is-source flag
 * decides which of the two is the relationship source. Evaluate and BackwardChain apply the same
 * choice, so both look at the same pair. BackwardChain tells a BackwardChainReporter which
 * relationship instance the outcome depends on, handing off to the relationship itself when it is
 * inferred or reached in reverse.
 */
using System;
using System.Collections.Generic;
using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{

    /// <summary>
    /// Premise that checks existence of a relationship with a given instance as the target and given relationship as the source/target.
    /// 
    /// <para>
    /// The scope could be a target or scope by the <code>OperationScopeSource</code>. <code>true</code> is source and
    /// <code>false</code> is target.
    /// 
    /// </para>
    /// <para>
    /// Traditional statements use a search list to search all the values from scope, which in this case is <code>null</code>. When using existsIn
    /// though, the particular value must be selected or one must iterate through each possibility.
    /// 
    /// </para>
    /// </summary>
    /// <seealso cref= OperationScopeSource </seealso>
    public sealed class PremiseExistsInScope : Expression, Serializable
    {
        /// <summary>
        /// Name passed to GetScopeInstance to fetch the other instance; never null, as the
        /// constructor checks.
        /// </summary>
        private readonly string m_ScopeRef;
        /// <summary>
        /// True: the scope instance is the source and the evaluated instance the target; false: the
        /// reverse.
        /// </summary>
        private readonly bool m_ScopeIsSource;
        private readonly RelationshipRef m_RelationshipRef;

        public PremiseExistsInScope(RelationshipRef relationshipRef, string scopeRef, bool scopeIsSource)
        {
            if (relationshipRef == null)
            {
                throw new NullPointerException("Relationship cannot be null");
            }

            if (scopeRef == null)
            {
                throw new NullPointerException("Given scope reference cannot be null");
            }

            m_RelationshipRef = relationshipRef;
            m_ScopeRef = scopeRef;
            m_ScopeIsSource = scopeIsSource;
        }

        /// <summary>
        /// Returns IsTarget's result for the chosen source and target as the expression value.
        /// </summary>
        public object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
        {
            LocalEntityInstance source, target;
            if (m_ScopeIsSource)
            {
                source = evalContext.GetScopeInstance(m_ScopeRef);
                target = instance;
            }
            else
            {
                source = instance;
                target = evalContext.GetScopeInstance(m_ScopeRef);
            }

            return m_RelationshipRef.GetRelationship().IsTarget(source, target);
        }

        public sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;
        }

        public short GetFeatures()
        {
            return Features.RELATIONSHIP_REFERENCED;
        }

        /// <summary>
        /// No sub-expressions are visited; LeaveRelationship is called only when EnterRelationship
        /// returns true, keeping the visitor's enter/leave calls paired.
        /// </summary>
        public void AcceptChildren(ExpressionVisitor visitor, object arg)
        {
            if (visitor.EnterRelationship(m_RelationshipRef.GetRelationship(), /*isAssociate*/ true, arg))
            {
                visitor.LeaveRelationship(m_RelationshipRef.GetRelationship(), arg);
            }
        }

        public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
        {
            LocalRelationship rel = m_RelationshipRef.GetRelationship();

            LocalEntityInstance source, target;
            if (m_ScopeIsSource)
            {
                source = evalContext.GetScopeInstance(m_ScopeRef);
                target = instance;
            }
            else
            {
                source = instance;
                target = evalContext.GetScopeInstance(m_ScopeRef);
            }

            // Silent and invisible flags are first taken for the source; the block below may
            // recompute them for a different source.
            DecisionReportFilterResult filterResult = m_RelationshipRef.GetSilentInvisible(evalContext, source);

            // Inferred relationships are chained by the relationship itself, starting from the
            // source.
            if (rel.IsInferred())
            {
                rel.BackwardChain(source, reporter, filterResult.IsSilent(), filterResult.IsInvisible(), expressionRelevance);
            }
            else
            {
                object value = Evaluate(evalContext, instance);
                LocalEntityInstance sourceInstance = source;
                // When a value exists but the relationship is not known for the source and is
                // single-source, the one instance pointing at the target stands in as the source.
                // With exactly one match, that instance and its filter flags are used. With zero
                // or several, the original source is kept.
                if (value != null && !rel.IsKnown(source) && rel.IsSingleSource())
                {
                    Masquerade.Util.List matchingInstances = rel.GetAllSources(target);
                    if (matchingInstances.Size() == 1)
                    {
                        LocalEntityInstance matchingInstance = (LocalEntityInstance)matchingInstances.Get(0);
                        filterResult = m_RelationshipRef.GetSilentInvisible(evalContext, matchingInstance);
                        sourceInstance = matchingInstance;
                    }
                }
                // User-set values and primary-direction relationships are marked directly with no
                // sub-expressions; anything else is chained through the reverse inferred path.
                if (rel.IsUserSet(sourceInstance) || rel.IsPrimaryDirection())
                {
                    reporter.MarkRelationshipInstance(sourceInstance, rel, null, filterResult.IsInvisible(), expressionRelevance);
                }
                else
                {
                    rel.BackwardChainReverseInferred(sourceInstance, reporter, filterResult.IsSilent(), filterResult.IsInvisible(), expressionRelevance);
                }
            }
        }

        public override string ToString()
        {
            return "ExistsInExpression { scopeRef = " + m_ScopeRef + " ; relationship = " + m_RelationshipRef + " }";
        }
    }
}
