/*
 * Infers instances of a target entity along a relationship from a list of options, where each
 * option pairs a boolean condition with an identity expression. The constructor rejects
 * relationships the rule cannot conclude, and AddOption type-checks each option before it is
 * stored. Think(instance) evaluates every option, combines the conditions of options that share an
 * identity, and reuses or creates child instances for identities whose combined condition is TRUE.
 * It then drops stale targets and records whether the relationship is complete. BackwardChain and
 * BackwardChainRelationship report which option expressions could affect an inferred instance or
 * relationship, and they chain fewer expressions when the reporter's flags are not ALL.
 */
using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using ArrayIndexOutOfBoundsException = Oracle.Determinations.Masquerade.Lang.ArrayIndexOutOfBoundsException;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using CharSequence = Oracle.Determinations.Masquerade.Lang.CharSequence;
using Double = Oracle.Determinations.Masquerade.Lang.Double;
using Exception = System.Exception;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using IllegalStateException = Oracle.Determinations.Masquerade.Lang.IllegalStateException;
using IndexOutOfBoundsException = Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException;
using IO = Oracle.Determinations.Masquerade.IO;
using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
using NumberFormatException = Oracle.Determinations.Masquerade.Lang.NumberFormatException;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using StringBuilder  = System.Text.StringBuilder;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// A rule for an inferred entity, used to logically infer the identities of the
    /// instances of that entity. Each option of the rule pairs a condition with an
    /// identity expression; an instance with that identity is inferred whenever the
    /// condition holds.
    /// </summary>
    public sealed class EntityInstanceRule
        : AbstractRule
    {
        /// <summary>
        /// The relationship this rule concludes. Its target entity is the inferred entity, and that
        /// entity's identifying attribute receives the identity values.
        /// </summary>
        private readonly LocalRelationship m_Relationship;
        /// <summary>
        /// Holds EntityInstanceRuleOption entries in the order AddOption received them. Every
        /// evaluation, chaining and visiting loop walks them in that order.
        /// </summary>
        private readonly List m_Options = new ArrayList();
        /// <summary>
        /// When this is null, option expressions are evaluated with a null EvaluationContext.
        /// Otherwise a context with this scope is built around whichever instance is being
        /// evaluated.
        /// </summary>
        private string m_ScopeId;

        /// <summary>
        /// The rule belongs to the relationship's source entity, so the base class runs it for
        /// instances of that entity.
        /// </summary>
        public EntityInstanceRule(LocalRelationship relationship)
            : base((LocalEntity)relationship.GetSourceEntity())
        {
            m_Relationship = relationship;
            // A containment relationship is accepted only in the parent-to-child direction. The
            // reverse direction is rejected before any other check.
            if (m_Relationship.IsContainmentRelationship() && !m_Relationship.IsPrimaryDirection())
            {
                throw new IllegalArgumentException(
                    "Can only infer the containment relationships in the primary direction (ie. parent to child)");
            }
            // Identity values are stored in the target's identifying attribute, so a target
            // without one cannot be inferred.
            if (m_Relationship.GetTargetEntity().GetIdentifyingAttribute() == null)
            {
                throw new IllegalArgumentException(
                    "An inferred entity must have an identifying attribute");
            }
            LocalEntity expectedRelationshipSource = (LocalEntity)m_Relationship.GetTargetEntity();
            LocalEntity relationshipSource = (LocalEntity)m_Relationship.GetSourceEntity();
            // Walks up from the source entity until it reaches the target's parent. For example,
            // if the source is a grandchild G of parent P, the loop steps G to C to P. If the
            // source is P itself, the loop never runs. If the walk runs out of parents, the source
            // lies outside P's subtree and the constructor throws.
            while (relationshipSource != expectedRelationshipSource.GetParentEntity())
            {
                relationshipSource = (LocalEntity)relationshipSource.GetParentEntity();
                if (relationshipSource == null)
                {
                    throw new IllegalArgumentException(
                        "Entity cannot be inferred from this context");
                }
            }
        }

        /// <returns>the relationship being concluded by this rule.</returns>
        public LocalRelationship GetConcludingRelationship()
        {
            // Returns the relationship passed to the constructor.
            return m_Relationship;
        }

        //----------------------------------------------------------------
        // AbstractRule access
        //----------------------------------------------------------------
        public override List GetProvedObjects()
        {
            // Lists what this rule concludes: the relationship, its symmetric relationship
            // (containment only), the target's identifying attribute, and the target entity. The
            // returned list cannot be modified.
            List objects = new ArrayList();
            objects.Add(m_Relationship);
            if (m_Relationship.IsContainmentRelationship())
            {
                objects.Add(m_Relationship.GetSymmetricRelationship());
            }
            Entity ent = m_Relationship.GetTargetEntity();
            objects.Add(ent.GetIdentifyingAttribute());
            objects.Add(m_Relationship.GetTargetEntity());
            return Collections.UnmodifiableList(objects);
        }

        /// <summary>
        /// Affects every evaluation and chaining call made after it, because the context is built
        /// from this field on each call.
        /// </summary>
        public void SetScopeId(string scopeId)
        {
            m_ScopeId = scopeId;
        }

        /// <summary>
        /// Runs the base class processing first. For containment, it then asks the session to
        /// update the target entity's collected state once this batch of instances is done.
        /// </summary>
        public override void Think(LocalSession session, List instances)
        {
            base.Think(session, instances);
            if (m_Relationship.IsContainmentRelationship())
            {
                session.UpdateEntityCollected(m_Relationship.GetTargetEntity());
            }
        }

        //----------------------------------------------------------------
        // Thinking
        //----------------------------------------------------------------
        protected internal override void Think(LocalEntityInstance instance)
        {
            // Walks up from the instance to its ancestor whose entity is the target's parent. That
            // ancestor becomes the container for created instances. The constructor's ancestry
            // check puts this instance's entity at or below that parent.
            LocalEntityInstance containerEntityInstance = instance;
            while (containerEntityInstance.GetEntity() !=
                   m_Relationship.GetTargetEntity().GetParentEntity())
            {
                containerEntityInstance =
                    (LocalEntityInstance)containerEntityInstance.GetContainingEntityInstance();
            }
            LocalRelationship symmetricRelationship =
                (LocalRelationship)m_Relationship.GetSymmetricRelationship();
            LocalSession session = containerEntityInstance.GetLocalSession();
            LocalEntity targetEntity = (LocalEntity)m_Relationship.GetTargetEntity();
            LocalAttribute identifyingAttribute =
                (LocalAttribute)m_Relationship.GetTargetEntity().GetIdentifyingAttribute();
            // Each option is evaluated once per call for this instance, so the results reflect the
            // instance's current values.
            EvaluationContext context =
                m_ScopeId == null ? null : new EvaluationContext(null, m_ScopeId, instance);

            // Maps each distinct identity value to its combined condition. Two options that
            // produce the same identity "X" end up in a single entry.
            Map values = new HashMap();
            int nAttributeValueOptions = m_Options.Size();
            for (int i = 0; i < nAttributeValueOptions; i++)
            {
                EntityInstanceRuleOption option = (EntityInstanceRuleOption)m_Options.Get(i);
                Object conditionValue = option.conditionExpression.Evaluate(context, instance);
                Object identityValue = option.identityExpression.Evaluate(context, instance);
                // Temporal values are rejected, which is why the conditions below are combined
                // over the whole range from the earliest to the latest date.
                if (conditionValue is TemporalValue || identityValue is TemporalValue)
                {
                    throw new IllegalArgumentException(
                        "Time-based reasoning is not supported with inferred entity instances");
                }
                Object oldConditionValue;
                // An identity seen for the first time starts from FALSE, and an identity already
                // seen starts from its value so far.
                if (values.ContainsKey(identityValue))
                {
                    oldConditionValue = values.Get(identityValue);
                }
                else
                {
                    oldConditionValue = Boolean.FALSE;
                }
                // Folds this option's condition into the identity's running value with
                // PremiseAndOr.EvaluateSlice, using the previous value and the new condition as
                // its two operands.
                Object newConditionValue = PremiseAndOr.EvaluateSlice(
                    2, ChangePointDate.EARLIEST, ChangePointDate.LATEST,
                    new Object[]{
                        oldConditionValue, conditionValue
                    }, null);
                values.Put(identityValue, newConditionValue);
            }

            // trueIdValues collects instances whose combined condition is TRUE. hasNulls starts as
            // TRUE, meaning complete. It becomes null when any identity or condition is unknown,
            // and Uncertain when one is uncertain, unless it is already null.
            Set trueIdValues = new HashSet();
            Object hasNulls = Boolean.TRUE;
            for (Iterator i = values.EntrySet().Iterator(); i.HasNext();)
            {
                MapEntry entry = (MapEntry)i.Next();
                Object identityValue = entry.GetKey();
                Object conditionValue = entry.GetValue();
                if (Boolean.TRUE.Equals(conditionValue))
                {
                    // A TRUE condition with an unknown identity proves that some instance exists
                    // without saying which one, so completeness becomes null.
                    if (identityValue == null)
                    {
                        hasNulls = null;
                    }
                    else if (identityValue == Uncertain.INSTANCE)
                    {
                        // Null takes precedence over Uncertain. For example, a null identity
                        // followed by an Uncertain one leaves hasNulls null.
                        if (hasNulls != null)
                        {
                            hasNulls = Uncertain.INSTANCE;
                        }
                    }
                    else
                    {
                        // An existing child of the container with an equal identifying value is
                        // reused. Otherwise a new child is created and its identity inferred, so
                        // repeated runs do not duplicate instances.
                        LocalEntityInstance existingMatch = FindExistingInstance(containerEntityInstance, targetEntity, identityValue);
                        if (existingMatch == null)
                        {
                            existingMatch = session.CreateEntityInstanceInternal(targetEntity, containerEntityInstance);
                            identifyingAttribute.InferValue(existingMatch, identityValue);
                        }
                        trueIdValues.Add(existingMatch);
                    }
                }
                else
                {
                    // FALSE conditions change nothing here. Only unknown or uncertain conditions
                    // lower completeness, with null again taking precedence over Uncertain.
                    if (conditionValue == null)
                    {
                        hasNulls = null;
                    } else if (conditionValue == Uncertain.INSTANCE)
                    {
                        if (hasNulls != null)
                        {
                            hasNulls = Uncertain.INSTANCE;
                        }
                    }
                }
            }

            // clean up the old instances
            RelationshipRegistry registry = instance.GetLocalSession().GetRelationships();
            // lastTrue collects current targets that this run did not prove, so they can be
            // removed below.
            List lastTrue = new ArrayList();
            for (Iterator i = registry.GetTargets(m_Relationship, instance).Iterator(); i.HasNext(); )
            {
                RelationshipTarget rt =(RelationshipTarget)i.Next();
                // This rule only ever sets TRUE targets, so any other target state means something
                // else changed this relationship.
                if (rt.isTarget != Boolean.TRUE)
                {
                    throw new IllegalStateException(
                        "expected only true members of an inferred entity instance relationship");
                }
                // Matching is by instance, which works because reused instances are the same
                // objects that were placed in trueIdValues.
                if (!trueIdValues.Contains(rt.instance))
                {
                    lastTrue.Add(rt.instance);
                }
            }
            
            // In the containment case, stale children are deleted outright instead of being
            // unlinked.
            if ( m_Relationship.IsContainmentRelationship() )
            {
                for ( Iterator i = lastTrue.Iterator(); i.HasNext(); )
                {
                    session.DeleteEntityInstanceInternal((LocalEntityInstance)i.Next());
                }
                
                // A missing identity or condition value leaves the relationship
                // incomplete, so the completeness passed on is the collected null or
                // uncertain state. Every inferred instance is marked as truly belonging
                // to its container.
               registry.SetComplete( m_Relationship, containerEntityInstance, hasNulls );
               // Each inferred child's link back to its container is recorded as complete and
               // TRUE.
               for (Iterator i = trueIdValues.Iterator(); i.HasNext(); )
               {
                    registry.SetComplete(symmetricRelationship, (LocalEntityInstance)i.Next(),
                                         Boolean.TRUE);
                }

                // Both directions are processed only after every target and completeness change
                // has been made.
                registry.ProcessDirtyRelationship(m_Relationship);
                registry.ProcessDirtyRelationship(symmetricRelationship);
            }
            else
            {
                // In the non-containment case, stale instances are only unlinked from this
                // instance and are left in place.
                for ( Iterator i = lastTrue.Iterator();  i.HasNext();  )
                {
                    registry.RemoveTarget(m_Relationship, instance, (LocalEntityInstance)i.Next());
                }
                // We will always set the relationship to true because that requires the
                // attribute to be known.
                for (Iterator i = trueIdValues.Iterator(); i.HasNext(); )
                {
                    registry.SetTarget(m_Relationship, instance, (LocalEntityInstance)i.Next(),
                                       Boolean.TRUE);
                }
                // Completeness is recorded against this instance, not against the container as in
                // the containment case.
                registry.SetComplete( m_Relationship, instance, hasNulls );

                registry.ProcessDirtyRelationship( m_Relationship );
            }
        }
        /// <summary>
        /// Scans the parent's children of the given entity and returns the first whose identifying
        /// value compares equal (Compare returns 0), or null when none matches. Think and
        /// BackwardChainRelationship both rely on this to avoid duplicate instances.
        /// </summary>
        private static LocalEntityInstance FindExistingInstance(
            LocalEntityInstance parentInstance, LocalEntity entity, Object identityValue)
        {
            for (Iterator i = parentInstance.GetChildren(entity).Iterator(); i.HasNext(); )
            {
                LocalEntityInstance ei = (LocalEntityInstance)i.Next();
                Object instanceValue = entity.GetIdentifyingAttribute().GetValue(ei);
                if (ExpressionUtils.Compare(instanceValue, identityValue) == 0)
                {
                    return ei;
                }
            }
            return null;
        }

        //----------------------------------------------------------------
        // Locale construction
        //----------------------------------------------------------------
        public void AddOption(EntityInstanceRuleOption option)
        {
            // Checks every option against the target's identifying attribute before storing it. A
            // rejected option is never added.
            LocalEntity identityEntity = (LocalEntity)m_Relationship.GetTargetEntity();
            LocalAttribute identityAttribute = (LocalAttribute)identityEntity.GetIdentifyingAttribute();
            // The identity expression's type must be assignable to the identifying attribute's
            // type, because InferValue stores the identity there.
            if (!HaleyType.IsAssignable(
                identityAttribute.GetValueType(), option.identityExpression.GetValueType()))
            {
                throw new IllegalArgumentException(
                    "Inferred entity instance identity is not compatible with the identifying attribute of the inferred entity");
            }
            // The condition must be exactly BOOLEAN.
            if (option.conditionExpression.GetValueType() != HaleyType.BOOLEAN)
            {
                throw new IllegalArgumentException(
                    "Condition for inferred entity instance should be boolean");
            }
            m_Options.Add(option);
        }

        //----------------------------------------------------------------
        // Backward Chaining
        //----------------------------------------------------------------
        public override void BackwardChain(LocalEntityInstance backwardChainInstance,
                                           BackwardChainReporter reporter,
                                           Relevance ruleRelevance)
        {
            // Only instances of the inferred entity can be chained here. Any other entity throws.
            if (backwardChainInstance.GetEntity() == m_Relationship.GetTargetEntity())
            {
                // matchValue is the identity of the instance being explained, and options are
                // filtered against it.
                Object matchValue = m_Relationship.GetTargetEntity().
                    GetIdentifyingAttribute().GetValue(backwardChainInstance);
                RelationshipRegistry registry =
                    backwardChainInstance.GetLocalSession().GetRelationships();
                LocalRelationship reverseRelationship =
                    (LocalRelationship)m_Relationship.GetSymmetricRelationship();
                int nAttributeValueOptions = m_Options.Size();

                // sync up the set of target instances that might match
                List targets = registry.
                    GetPossibleTargets(reverseRelationship, backwardChainInstance, false);
                for (Iterator targetIterator = targets.Iterator();
                     targetIterator.HasNext();)
                {
                    LocalEntityInstance targetInstance =
                        ((RelationshipTarget)targetIterator.Next()).instance;
                    // The context is built around each source instance, because that is the
                    // instance Think evaluates options on.
                    EvaluationContext context =
                        m_ScopeId == null
                        ? null : new EvaluationContext(null, m_ScopeId, targetInstance);
                    for (int i = 0; i < nAttributeValueOptions; i++)
                    {
                        EntityInstanceRuleOption option =
                            (EntityInstanceRuleOption)m_Options.Get(i);

                        // With ALL flags, every expression of every option is chained, without
                        // evaluating anything.
                        if (reporter.GetFlags() == BackwardChainFlags.ALL)
                        {
                            option.conditionExpression.BackwardChain(context, targetInstance,
                                                                     reporter, ruleRelevance);
                            option.identityExpression.BackwardChain(context, targetInstance,
                                                                    reporter, ruleRelevance);
                        }
                        else
                        {
                            Object targetIdValue = option.identityExpression.Evaluate(
                                context, targetInstance);
                            Object targetConditionValue = option.conditionExpression.Evaluate(
                                context, targetInstance);
                            // If the instance has no known identity, only options that could yield
                            // an unknown identity are chained: the condition is not FALSE and the
                            // identity is null or Uncertain.
                            if (matchValue == null)
                            {
                                if (!Boolean.FALSE.Equals(targetConditionValue) &&
                                    (targetIdValue == null || targetIdValue == Uncertain.INSTANCE))
                                {
                                    option.conditionExpression.BackwardChain(context, targetInstance,
                                                                             reporter, ruleRelevance);
                                    option.identityExpression.BackwardChain(context, targetInstance,
                                                                            reporter, ruleRelevance);
                                }
                            }
                            else
                            {
                                // If the identity is known, only options that produce that same
                                // identity under a TRUE condition are chained. For example, with
                                // identity "X", an option giving "Y" is skipped.
                                if (targetIdValue != null && targetIdValue != Uncertain.INSTANCE &&
                                    ExpressionUtils.Compare(targetIdValue, matchValue) == 0 &&
                                    Boolean.TRUE.Equals(targetConditionValue))
                                {
                                    option.conditionExpression.BackwardChain(context, targetInstance,
                                                                             reporter, ruleRelevance);
                                    option.identityExpression.BackwardChain(context, targetInstance,
                                                                            reporter, ruleRelevance);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Thrown for instances of entities other than the inferred one.
                throw new IllegalArgumentException(
                    "cannot backward chain this value - this rule only "
                    +"infers the identifying attribute of an inferred entity instance");
            }
        }

        public override void BackwardChainRelationship(LocalEntityInstance instance,
                                                       LocalRelationship relationship,
                                                       BackwardChainReporter reporter,
                                                       Relevance ruleRelevance)
        {
            // This branch explains the forward relationship from a source instance.
            if (relationship == m_Relationship)
            {
                RelationshipRegistry registry = instance.GetLocalSession().GetRelationships();
                LocalEntityInstance containerEntityInstance;
                // A hypothetical instance has no real ancestors, so the container is taken to be
                // the session's hypothetical instance of the target's parent entity.
                if (instance.IsHypothetical())
                {
                    containerEntityInstance = (LocalEntityInstance)instance.GetSession().
                        GetHypotheticalEntityInstance(m_Relationship.GetTargetEntity().
                                                      GetParentEntity());
                }
                else
                {
                    containerEntityInstance = instance;
                    // Uses the same upward walk that Think uses to find the container.
                    while (containerEntityInstance.GetEntity() !=
                           m_Relationship.GetTargetEntity().GetParentEntity())
                    {
                        containerEntityInstance =
                            (LocalEntityInstance)containerEntityInstance.GetContainingEntityInstance();
                    }
                }

                EvaluationContext context =
                    m_ScopeId == null
                    ? null : new EvaluationContext(null, m_ScopeId, instance);

                // Each option is examined on its own, and only the expressions that could change
                // the relationship are chained.
                int nAttributeValueOptions = this.m_Options.Size();
                for (int i = 0; i < nAttributeValueOptions; i++)
                {
                    EntityInstanceRuleOption option =
                        (EntityInstanceRuleOption)m_Options.Get(i);
                    // With ALL flags, both expressions are chained whatever their values.
                    if (reporter.GetFlags() == BackwardChainFlags.ALL)
                    {
                        option.conditionExpression.BackwardChain(context, instance,
                                                                 reporter, ruleRelevance);
                        option.identityExpression.BackwardChain(context, instance,
                                                                reporter, ruleRelevance);
                    }
                    else
                    {
                        Object conditionValue = option.conditionExpression.Evaluate(context, instance);
                        if (Boolean.TRUE.Equals(conditionValue))
                        {
                            // the value is true, so we don't need to modify the
                            // relationship at all by examining the identity
                            // expression
                            option.conditionExpression.BackwardChain(
                                context, instance, reporter, ruleRelevance);
                            option.identityExpression.BackwardChain(
                                context, instance, reporter, ruleRelevance);
                        }
                        else if (Boolean.FALSE.Equals(conditionValue))
                        {
                            // the value is false, so the identity value can be
                            // anything because it does not matter
                            option.conditionExpression.BackwardChain(
                                context, instance, reporter, ruleRelevance);
                        }
                        else
                        {
                            // The condition is unknown, so the identity decides what is chained.
                            Object identityValue = option.identityExpression.Evaluate(context, instance);
                            // An unknown identity could match any instance, so both expressions
                            // matter.
                            if (identityValue == null || identityValue == Uncertain.INSTANCE)
                            {
                                option.conditionExpression.BackwardChain(
                                    context, instance, reporter, ruleRelevance);
                                option.identityExpression.BackwardChain(
                                    context, instance, reporter, ruleRelevance);
                            }
                            else
                            {
                                // valueMatches stays FALSE when no child has this identity.
                                // Otherwise it is whatever the registry reports for the current
                                // link to that child.
                                Object valueMatches = Boolean.FALSE;
                                LocalEntityInstance matchingEntity = FindExistingInstance(
                                    containerEntityInstance, (LocalEntity)m_Relationship.GetTargetEntity(), identityValue);
                                if (matchingEntity != null)
                                {
                                    valueMatches = registry.IsTarget(
                                        m_Relationship, instance, matchingEntity);
                                }
                                if (!Boolean.TRUE.Equals(valueMatches))
                                {
                                    // the instance is not in the relationship for the current configuration, so
                                    // the condition might be making a difference
                                    option.conditionExpression.BackwardChain(
                                        context, instance, reporter, ruleRelevance);
                                }
                                // the relationship was set to true, so sometimes the identity expression
                                // does matter, either to make sure this relationship stays true, or to
                                // determine if an attribute of another entity did not change to cause
                                // a relationship to become true
                                option.identityExpression.BackwardChain(
                                    context, instance, reporter, ruleRelevance);
                            }
                        }
                    }
                }
            }
            else if (relationship == m_Relationship.GetSymmetricRelationship())
            {
                // Despite its name, parentEntity is the inferred target entity, and sourceEntity
                // is the rule's source.
                LocalEntity parentEntity = (LocalEntity)m_Relationship.GetTargetEntity();
                LocalEntity sourceEntity = (LocalEntity)m_Relationship.GetSourceEntity();
                // This identity is the one every option's identity value is compared against
                // below.
                Object identityValue = m_Relationship.GetTargetEntity().
                    GetIdentifyingAttribute().GetValue(instance);
                RelationshipRegistry registry = instance.GetLocalSession().GetRelationships();
                Set targetContainers = new HashSet();
                // A real target instance's own container is the starting point. A hypothetical one
                // uses the session's hypothetical instance of the target's parent entity.
                if (!instance.IsHypothetical())
                {
                    targetContainers.Add(instance.GetContainingEntityInstance());
                }
                else
                {
                    LocalEntityInstance containerEntityInstance =
                        (LocalEntityInstance)instance.GetLocalSession().
                        GetHypotheticalEntityInstance(parentEntity.GetParentEntity());
                    targetContainers.Add(containerEntityInstance);
                }
                // Builds the containment relationships from the target's parent down to the rule's
                // source, so the walk ends at candidate source instances.
                List containmentRelationshipChain =
                    GetContainmentRelationshipChain(parentEntity.GetParentEntity(), sourceEntity);
                for (Iterator it = containmentRelationshipChain.Iterator(); it.HasNext();)
                {
                    LocalRelationship r = ((LocalRelationship)it.Next());
                    for (Iterator it2 = targetContainers.Iterator(); it2.HasNext();)
                    {
                        LocalEntityInstance targetContainer = (LocalEntityInstance)it2.Next();
                        // Each step is chained on every current container before the walk moves
                        // down one level.
                        r.BackwardChain(targetContainer, reporter, false, false, ruleRelevance);
                    }
                    // Replaces the current set with all possible targets one containment level
                    // down. For example, with the chain [P to C, C to G], the set goes from {P
                    // instance} to C instances, then to G instances.
                    targetContainers = registry.GetAllPossibleTargetInstances(r, targetContainers);
                }

                // If the chain is empty, the source is the target's parent, and the containers
                // themselves are the candidate sources.
                int nAttributeValueOptions = this.m_Options.Size();
                for (Iterator it = targetContainers.Iterator(); it.HasNext();)
                {
                    LocalEntityInstance i = (LocalEntityInstance)it.Next();
                    EvaluationContext context =
                        m_ScopeId == null
                        ? null : new EvaluationContext(null, m_ScopeId, i);
                    for (int j = 0; j < nAttributeValueOptions; j++)
                    {
                        EntityInstanceRuleOption option =
                            (EntityInstanceRuleOption)m_Options.Get(j);
                        Object optionValue = option.identityExpression.Evaluate(context, i);
                        // An option is considered when either identity is unknown or uncertain, or
                        // when the two compare equal.
                        if (identityValue == null || identityValue == Uncertain.INSTANCE ||
                            optionValue == null || optionValue == Uncertain.INSTANCE ||
                            ExpressionUtils.Compare(identityValue, optionValue) == 0)
                        {
                            Object conditionValue = option.conditionExpression.Evaluate(context, i);
                            // Options whose condition is FALSE cannot produce this instance, so
                            // they are skipped.
                            if (!Boolean.FALSE.Equals(conditionValue))
                            {
                                option.conditionExpression.BackwardChain(context, i,
                                                                         reporter, ruleRelevance);
                                option.identityExpression.BackwardChain(context, i,
                                                                        reporter, ruleRelevance);
                            }
                        }
                    }
                }
            }
            else
            {
                // Thrown for relationships other than this rule's relationship and its symmetric
                // relationship.
                throw new IllegalArgumentException(
                    "this rule does not prove this relationship");
            }
        }

        /// <summary>
        /// Builds the list by walking up from targetEntity and inserting each containing
        /// relationship at the front, so the list runs from top to bottom. For example, from P down
        /// to G via C, the result is [P to C, C to G]. The walk needs sourceEntity to be
        /// targetEntity or one of its ancestors, and the constructor check provides that for this
        /// rule's entities.
        /// </summary>
        private static List GetContainmentRelationshipChain(Entity sourceEntity,
                                                            Entity targetEntity)
        {
            List relationships = new ArrayList(5);
            while (targetEntity != sourceEntity)
            {
                relationships.Add(0, targetEntity.GetContainingRelationship());
                targetEntity = targetEntity.GetParentEntity();
            }
            return relationships;
        }

        public override void VisitExpressions(ExpressionVisitor visitor, Object arg)
        {
            // Visits each option's condition and then its identity, in option order.
            int nAttributeValueOptions = m_Options.Size();
            for (int i = 0; i < nAttributeValueOptions; i++)
            {
                EntityInstanceRuleOption option = (EntityInstanceRuleOption)m_Options.Get(i);
                visitor.VisitExpression(option.conditionExpression, arg);
                visitor.VisitExpression(option.identityExpression, arg);
            }
        }
    }
}
