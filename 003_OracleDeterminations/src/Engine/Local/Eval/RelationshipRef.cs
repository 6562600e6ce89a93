using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using List = Oracle.Determinations.Masquerade.Util.List;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>
    /// This expression represents a relationship between 2 entities as an expression
    /// that can be evaluated and back-chained.
    /// When evaluated on an instance of the source entity it returns a list of
    /// instances of the target entity that satisfy the relationship.
    /// </summary>
    public sealed class RelationshipRef : Expression, Serializable
    {
        /// <summary>
        /// Constructs a relationship reference expression.
        /// </summary>
        /// <param name="relationship">A Local relationship</param>
        /// <exception cref="NullPointerException"> if the given relationship is null</exception>
        public RelationshipRef(LocalRelationship relationship)
        {
            if (relationship == null)
            {
                throw new NullPointerException("Local relationship reference cannot be null");
            }
            m_Relationship = relationship;
            // Without filter expressions, constant false leaves the filtering entirely to the
            // session's DecisionReportFilter.
            m_SilentExpression = PremiseConstant.FALSE_VALUE;
            m_InvisibleExpression = PremiseConstant.FALSE_VALUE;
        }


        /// <summary>
        /// Constructs a relationship reference expression with filtering expressions
        /// that will be evaluated before decision reporting rules, if any, are consulted.
        /// </summary>
        /// <param name="relationship">A Local relationship</param>
        /// <param name="silent">The expression that determines whether or not this relationship is silent</param> 
        /// <param name="invisible">The expression that determines whether or not this relationship is invisible</param> 
        /// <exception cref="NullPointerException"> if the given relationship is null</exception>
        public RelationshipRef(LocalRelationship relationship, Expression silent, Expression invisible)
        {
            if (relationship == null)
            {
                throw new NullPointerException("Local relationship reference cannot be null");
            }
            m_Relationship = relationship;
            // Null filter expressions fall back to constant false, so GetSilentInvisible can
            // evaluate them without null checks.
            if (silent == null)
            {
                m_SilentExpression = PremiseConstant.FALSE_VALUE;
            }
            else
            {
                m_SilentExpression = silent;
            }
            if (invisible == null)
            {
                m_InvisibleExpression = PremiseConstant.FALSE_VALUE;
            }
            else
            {
                m_InvisibleExpression = invisible;
            }
        }

        /// <summary>
        /// Used only for DUMMY; its null fields make Evaluate, BackwardChain and the filter methods
        /// throw if called on it.
        /// </summary>
        private RelationshipRef()
        {
            m_Relationship = null;
            m_SilentExpression = null;
            m_InvisibleExpression = null;
        }

        /// <summary>
        /// Evaluates the given relationship for the given instance.
        /// </summary>
        /// <param name="evalContext">Evaluation currently underway.</param>
        /// <param name="instance">The instance to be evaluated.</param>
        /// <returns>The resulting value: a list of all instances that satisfy this relationship</returns>
        public Object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
        {
            // Evaluate does not check that the instance belongs to the source entity, unlike the
            // public accessor methods below.
            return m_Relationship.GetAllTargets(instance);
        }

        /// <summary>
        /// Backward chain this relationship given the specified instance.
        /// </summary>
        /// <param name="evalContext">Evaluation currently underway.</param>
        /// <param name="instance">The instance on which to do the backwards chaining.</param>
        /// <param name="reporter">Relevant expressions and attributes are sent to this reporter.</param>
        /// <param name="expressionRelevance">Time range for which this relationship is relevant.</param> 
        public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance,
            BackwardChainReporter reporter, Relevance expressionRelevance)
        {
            DecisionReportFilterResult filter = GetSilentInvisible(evalContext, instance);
            // The filter is computed before chaining so the relationship can be reported as silent
            // or invisible.
            m_Relationship.BackwardChain(instance, reporter, filter.IsSilent(), filter.IsInvisible(), expressionRelevance);
        }

        /// <summary>
        /// There are no children to this relationship expression
        /// </summary>
        public void AcceptChildren(ExpressionVisitor visitor, Object arg)
        {
            // does nothing.
        }

        /// <summary>
        /// Returns the type of the value yielded on evaluation
        /// </summary>
        /// <returns>the relationship value type</returns>
        public sbyte GetValueType()
        {
            return HaleyType.RELATIONSHIP;
        }

        /// <summary>
        /// Returns the feature category
        /// </summary>
        /// <returns>the relationship feature category</returns>
        public short GetFeatures()
        {
            return Features.RELATIONSHIP_REFERENCED;
        }

        /// <summary>
        /// Returns the local relationship for this expression.
        /// </summary>
        /// <returns>the local relationship</returns>
        public LocalRelationship GetRelationship()
        {
            return m_Relationship;
        }

        /// <summary>
        /// Returns whether or not this relationship is resolved for the given instance.  See LocalRelationship.IsKnown
        /// for more details.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="instance">the entity instance for this relationship</param>
        /// <returns>whether or not this relationship is resolved.</returns>
        public bool IsKnown(LocalEntityInstance instance)
        {
            // The instance must be of the relationship's source entity; comparison is by
            // reference.
            if (instance.GetEntity() != m_Relationship.GetSourceEntity())
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            return m_Relationship.IsKnown(instance);
        }

        /// <summary>
        /// Returns whether or not this relationship is resolved for the given instance.  See LocalRelationship.IsUncertain
        /// for more details.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="instance">the entity instance for this relationship</param>
        /// <returns>whether or not this relationship is resolved.</returns>
        public bool IsUncertain(LocalEntityInstance instance)
        {
            if (instance.GetEntity() != m_Relationship.GetSourceEntity())
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            return m_Relationship.IsUncertain(instance);
        }


        /// <summary>
        /// Returns the list of all targets for this relationship for this instance.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="instance">the entity instance for this relationship</param>
        /// <returns>the list of all targets, which includes known targets, known not targets, uncertain targets, and uncertain not targets.</returns>
        public List GetTargets(LocalEntityInstance instance)
        {
            if (instance.GetEntity() != m_Relationship.GetSourceEntity())
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            return m_Relationship.GetAllTargets(instance);
        }

        /// <summary>
        /// Returns the list of targets that are known for this relationship for this instance.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="instance">the entity instance for this relationship</param>
        /// <returns>the list of known targets</returns>
        public List GetKnownTargets(LocalEntityInstance instance)
        {
            if (instance.GetEntity() != m_Relationship.GetSourceEntity())
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            return m_Relationship.GetKnownTargets(instance);
        }

        /// <summary>
        /// Returns the list of targets that are known not for this relationship for this instance.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="instance"> the entity instance for this relationship</param>
        /// <returns>list of known not targets</returns>
        public List GetKnownNotTargets(LocalEntityInstance instance)
        {
            if (instance.GetEntity() != m_Relationship.GetSourceEntity())
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            return m_Relationship.GetKnownNotTargets(instance);
        }

        /// <summary>
        /// Returns the symmetric relationship, if any.  The symmetric relationship has as
        /// its source entity the target entity of this relationship, and as its target entity
        /// the source entity of this relationship.
        /// </summary>
        /// <returns>null if there is no symmetric relationship</returns>
        public Relationship GetSymmetricRelationship()
        {
            return m_Relationship.GetSymmetricRelationship();
        }

        /// <summary>
        /// Determines the filtering result for this relationship expression,
        /// taking into account the presence of the given DecisionReportFilter
        /// and the filter expressions which may or may not apply to this
        /// particular instance.
        /// </summary>
        /// <param name="evalContext">Evaluation currently underway.</param>
        /// <param name="instance">The instance currently being considered.</param>
        /// <returns>The filtering result for this relationship</returns>
        public DecisionReportFilterResult GetSilentInvisible(EvaluationContext evalContext, LocalEntityInstance instance)
        {
            DecisionReportFilterResult filterResult =
                DecisionReportFilterResult.UNFILTERED;
            DecisionReportFilter drulesFilter = instance.GetSession().GetDecisionReportFilter();
            if (drulesFilter != null)
            {
                // The custom filter may be a client class, so the rulebase's custom class loader
                // is active around the call.
                PlatformClassLoader classLoader =
                    ((LocalRulebase)(instance.GetSession().GetRulebase())).GetCustomClassLoader();
                classLoader.Activate();
                try
                {
                    filterResult = drulesFilter.GetRelationshipFilter(instance, m_Relationship);
                }
                finally
                {
                    classLoader.Deactivate();
                }
            }
            // A flag the filter already set is not re-evaluated; the expressions can only add
            // silent or invisible, never clear them.
            if (!filterResult.IsSilent())
            {
                // Only the exact TRUE object counts; an uncertain or unknown result leaves the
                // relationship unfiltered.
                if (m_SilentExpression.Evaluate(evalContext, instance) == Boolean.TRUE)
                {
                    filterResult = filterResult.Combine(DecisionReportFilterResult.SILENT);
                }
            }
            if (!filterResult.IsInvisible())
            {
                if (m_InvisibleExpression.Evaluate(evalContext, instance) == Boolean.TRUE)
                {
                    filterResult = filterResult.Combine(DecisionReportFilterResult.INVISIBLE);
                }
            }
            return filterResult;
        }

        public override String ToString()
        {
            return "Relationship {" + m_Relationship.ToString() + '}';
        }

        private readonly LocalRelationship m_Relationship;
        private readonly Expression m_SilentExpression;
        private readonly Expression m_InvisibleExpression;

        /// <summary>
        /// Shared placeholder with no relationship; see the private constructor.
        /// </summary>
        public static readonly RelationshipRef DUMMY = new RelationshipRef();
    }
}
