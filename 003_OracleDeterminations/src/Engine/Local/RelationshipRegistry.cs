using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;


namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Manages all relationship information for an LocalSession.
    /// </summary>
    /// <remarks>
    /// <para>- Manages targets</para>
    /// <para>- Manages completeness markers</para>
    /// </remarks>
    internal sealed class RelationshipRegistry : Serializable
    {
        private const bool ENABLE_REVERSE_CHECK = true;

        //=========
        // FIELDS
        //=========

        /// <summary>
        /// <para>The Session instance to which this RelationshipRegistry belongs.</para> 
        /// </summary>
        protected internal LocalSession m_Session;

        /// <summary>
        /// <para>A Map of EntityInstance to EntityInstanceRelationships keyed by EntityInstance.</para>
        /// <para>The EntityInstance provides a faster lookup for a relationship's registered instances.</para>
        /// </summary>
        private Map m_Registry;
        /// <summary>
        /// <para>For a given Relationship in the rulebase, store whether it is dirty.</para>
        /// <para>Indexed by Relationship.GetSlot()</para>
        /// </summary>
        private bool[] m_DirtyRelationships;

        /// <summary>
        /// <para>For a given Relationship in the rulebase, store whether all entity instances of the 
        /// relationship's source entity need to be marked as complete/incomplete.</para>
        /// <para>Indexed by Relationship.GetSlot()</para>
        /// </summary>
        private bool[] m_RelationshipsForCompletion;

        //==================
        // CONSTRUCTOR
        //==================

        /// <summary>
        /// <para>Create a registry for the given session.</para>
        /// </summary>
        protected internal RelationshipRegistry(LocalSession session)
        {
            m_Session = session;
            m_Registry = new HashMap();
            m_DirtyRelationships = new bool[session.GetRulebase().GetRelationshipCount()];
            m_RelationshipsForCompletion = new bool[session.GetRulebase().GetRelationshipCount()];
        }
        
        //===========
        // METHODS
        //===========

        /// <summary>
        /// <para>Fetch the EntityInstanceRelationship instance for the given EntityInstance.</para>
        /// <para>An EntityInstanceRelationship instance has an array indexed by Entity.   If that array 
        /// is not defined in the entity instance, one will be created for the given EntityInstance specified.</para>
        /// </summary>
        /// <param name="entityInstance">The EntityInstance</param>
        /// <returns>The EntityInstanceRelationship instance for the given EntityInstance.</returns>
        private EntityInstanceRelationships GetEntityInstanceInfo(LocalEntityInstance entityInstance)
        {
            EntityInstanceRelationships relationships = (EntityInstanceRelationships)m_Registry.Get(entityInstance);
            if (relationships == null)
            {
                relationships = new EntityInstanceRelationships(entityInstance.GetEntity());
                m_Registry.Put(entityInstance, relationships);
            }
            return relationships;
        }

        /// <summary>
        /// <para>Find the given targeted EntityInstance instance in the given list.</para>
        /// <para>If its found, then that's the target.</para>
        /// <para>If its not found, then its contained <i>between</i> two entity instance instances in the given list.</para>
        /// </summary>
        /// <param name="targets">List of targeted RelationshipTarget instances.</param>
        /// <param name="entityInstance">EntityInstance to find.</param>
        /// <returns>
        ///   <para>The index for the entity if the entity instance is found.</para>
        ///   <para>If its not found, then its contained between two entity instance instances in the given list.</para>
        /// </returns>
        private int FindTarget(List targets, LocalEntityInstance entityInstance)
        {
            int low = 0;
            int high = targets.Size();
            while (low < high)
            {
                // Sorted by GetIdentifier(); the identity check comes first so an entry whose
                // identifier equals the probe but is a different instance is not mistaken for it.
                int middle = (low+high)/2;
                RelationshipTarget value = (RelationshipTarget)targets.Get(middle);
                if (value.instance== entityInstance)
                {
                    // if we've discovered the node that we're interested in,
                    // then we really don't need continue.
                    return middle;
                }
                else if (entityInstance.GetIdentifier()< value.instance.GetIdentifier())
                {
                    high = middle;
                } 
                else
                {
                    low = middle+1;
                }

            }
            // When not found, low is the insertion point that keeps the list ordered by
            // identifier, e.g. ids 2,5,9 and probe 6 gives 2. Callers must still compare the
            // instance at that index.
            return low;
        }

        /// <summary>
        /// <para>This uses the FindTarget() method to resolve the exact RelationshipTarget for a given EntityInstance.</para>
        /// </summary>
        private RelationshipTarget FindTarget(EntityInstanceRelationships relationships, LocalRelationship rel, LocalEntityInstance targetInstance)
        {
            List targets = relationships.m_Targets[rel.GetSlotInEntity()];
            if (targets == null)
            {
                return null;
            }
            else
            {
                // Get low index
                int index = FindTarget(targets, targetInstance);
                // An insertion point at or past the end, or one holding a different instance,
                // means this source has no entry for the target.
                if (index >= targets.Size()) return null;
                RelationshipTarget value = (RelationshipTarget)targets.Get(index);
                if (value.instance != targetInstance) return null;
                return value;
            }
        }

        /// <summary>
        /// <para>Set the &quot;target&quot; flag for a given soure relationship.</para>
        /// <para>Once set for a relationship, if this is the first time that a target has been set for the relationship,
        /// this will mark the Relationship as dirty and any completeness inforamation that was Incomplete will now be treated
        /// as Unknown.</para>
        /// </summary>
        /// <param name="rel">The rulebase relationship object.</param>
        /// <param name="sourceInstance">The instance of the source entity in the relationship to set the target instance on.</param>
        /// <param name="targetInstance">The instance of the target entity to assert has a member in the source entity instance's relationship.</param>
        /// <param name="isTarget">Is this targetInstance a member of the relationship of sourceInstance?</param>
        private void SetTargetOneWay(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance, object isTarget)
        {
            EntityInstanceRelationships relationshipInstanceData = GetEntityInstanceInfo(sourceInstance);
            List targets = relationshipInstanceData.m_Targets[rel.GetSlotInEntity()];
            if (targets == null)
            {
                targets = new ArrayList();
                relationshipInstanceData.m_Targets[rel.GetSlotInEntity()] = targets;
            }
            // The list stays sorted by identifier only because every insert goes through this
            // insertion point; adding elsewhere would break the binary search.
            int i = FindTarget(targets, targetInstance);
            bool changed = false;
            // An insert is needed both when the index runs past the end and when the slot holds a
            // different instance.
            if (i >= targets.Size() || ((RelationshipTarget)targets.Get(i)).instance != targetInstance)
            {
                targets.Add(i, new RelationshipTarget(targetInstance, isTarget));
                changed = true;
            }
            else 
            {
                RelationshipTarget rt = (RelationshipTarget)targets.Get(i);
                // Values are compared by reference, so an equal value held in a different object
                // still counts as a change and re-dirties the relationship.
                if (rt.isTarget != isTarget)
                {
                    // The entry is replaced rather than mutated, so lists already handed out by
                    // GetTargets never see an entry change underneath them.
                    targets.Set(i, new RelationshipTarget(targetInstance, isTarget));
                    changed = true;
                }
            }
            // Dirty flags are raised only on a real change, so repeating the same assertion
            // triggers no rule re-evaluation.
            if (changed)
            {
                relationshipInstanceData.m_Dirty[rel.GetSlotInEntity()] = true;
                m_DirtyRelationships[rel.GetSlot()] = true;
                m_Session.HintRelationshipChanged();
            }
        }

        /// <summary>
        /// <para>Remove the target entity instance from a given relationship through one of its source entity instance's.</para>
        /// <para>When the target is removed from the source, this will dirty the relationship so that it gets re-evaluated
        /// and marks any unknown completeness information to be incomplete.</para>
        /// </summary>
        /// <param name="rel">The relationship to remove the target from.</param>
        /// <param name="targetInstance">The relationship target instance to remove from the relationship of the given source instance.</param>
        /// <param name="sourceInstance">The source instance to remove the given target instance from.</param>
        private void RemoveTargetOneWay(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance)
        {
            EntityInstanceRelationships info = GetEntityInstanceInfo(sourceInstance);
            List targets = info.m_Targets[rel.GetSlotInEntity()];
            if (targets != null)
            {
                int i = FindTarget(targets, targetInstance);
                if (i < targets.Size() && ((RelationshipTarget)targets.Get(i)).instance == targetInstance)
                {
                    // Only the matching entry is removed; a target that is not present leaves
                    // every dirty flag untouched.
                    targets.Remove(i);
                    info.m_Dirty[rel.GetSlotInEntity()] = true;
                    m_DirtyRelationships[rel.GetSlot()] = true;
                    m_Session.HintRelationshipChanged();
                }
            }
        }

        /// <summary>
        /// <para>Examine all sources to determine if the given entity instance is a member of a given relationship.</para>
        /// </summary>
        /// <param name="rel">The relationship to determine for, given the entity instance to look for in its sources.</param>
        /// <param name="sourceInstance">The source entity instance of the given relationship.  This instance is looked
        /// at to determine if it contains the given target instance as a member of the given instance's relationship.</param>
        /// <param name="targetInstance">The target to determine of the given instance is a member of the source instance relationship.</param>
        /// <param name="checkReverse">Flag to indicate whether to check for reverse relationships when the target is determined
        /// to not be a member of the given source instance's relationship with the given target instance.</param>
        /// <returns>null -> unknown, else a Boolean or Uncertain value</returns>
        private object IsTarget(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance, bool checkReverse)
        {
            EntityInstanceRelationships relationships = GetEntityInstanceInfo(sourceInstance);
            RelationshipTarget rt = FindTarget(relationships, rel, targetInstance);
            // A missing entry gives null (unknown), which differs from a stored FALSE.
            object fw = rt == null ? null : rt.isTarget;
            object completeNess = relationships.m_Completeness[rel.GetSlotInEntity()];
            object rv;
            if (checkReverse)
            {
                // The reverse side's completeness lets a target be ruled out even when this side
                // says nothing about it; callers inside IsCompatible pass false so the two sides
                // do not refer back to each other.
                rv = this.IsComplete((LocalRelationship)rel.GetSymmetricRelationship(), targetInstance);
            }
            else
            {
                rv = null;
            }
            
            // Evaluated per time slice, so the result can be temporal when any input changes over
            // time.
            return TemporalEvaluation.EvaluateWithSlices(new object[] {fw,completeNess,rv}, IsTargetEvaluator.INSTANCE);
        }

        /// <summary>
        /// Removes every link from this source and mirrors each removal on the reverse side.
        /// Completeness and the user-set flag are left as they are.
        /// </summary>
        public void ClearTargets(LocalRelationship rel, LocalEntityInstance source)
        {
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            LocalRelationship reverse = (LocalRelationship)rel.GetSymmetricRelationship();
            List targets = info.m_Targets[rel.GetSlotInEntity()];
            if (targets != null && targets.Size() > 0)
            {
                Iterator i = targets.Iterator();
                while (i.HasNext())
                {
                    RelationshipTarget relationshipTarget = (RelationshipTarget)i.Next();
                    // for each one of the targets, clear the target (remove reverse)
                    this.RemoveTargetOneWay(reverse, relationshipTarget.instance, source);
                }
                // Clear out all of its own targets
                targets.Clear();
                // These flags are raised only when there was something to clear. No session change
                // hint is sent here, unlike the one-way removal.
                info.m_Dirty[rel.GetSlotInEntity()] = true;
                m_DirtyRelationships[rel.GetSlot()] = true;
            }
        }
        
        public void SetTarget(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance, object isTarget)
        {
            // Hypothetical instances only stand in for unevaluated targets in GetPossibleTargets
            // and must never be stored as real links.
            if (sourceInstance.IsHypothetical() || targetInstance.IsHypothetical())
            {
                throw new IllegalArgumentException("hypothetical entity instances cannot participate in a relationship");
            }
            
            // The relationship instance, update the source instance's target information
            SetTargetOneWay(rel, sourceInstance, targetInstance, isTarget);
            
            // Also update the reverse relationship instance, through the targetInstance that was instantiated.
            SetTargetOneWay((LocalRelationship)rel.GetSymmetricRelationship(), targetInstance, sourceInstance, isTarget);
        }

        /// <summary>
        /// Removes the link in both directions. Missing entries on either side are ignored.
        /// </summary>
        public void RemoveTarget(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance)
        {
            RemoveTargetOneWay(rel,sourceInstance,targetInstance);
            RemoveTargetOneWay((LocalRelationship)rel.GetSymmetricRelationship(),targetInstance,sourceInstance);
        }
        
        /// <summary>
        /// Returns true only when the stored value changed. FALSE is rejected; incompleteness is
        /// stored as null.
        /// </summary>
        public bool SetComplete(LocalRelationship rel, LocalEntityInstance source, object isComplete)
        {
            if (!(isComplete == (object)Boolean.TRUE || isComplete == null || isComplete == (object)Uncertain.INSTANCE))
            {
                throw new IllegalArgumentException("completeness can only be true, unknown or uncertain");

            }
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            // Reference comparison, matching the way the allowed values are tested above.
            if (info.m_Completeness[rel.GetSlotInEntity()] == isComplete)
            {
                return false;
            }
            info.m_Completeness[rel.GetSlotInEntity()] = isComplete;
            info.m_Dirty[rel.GetSlotInEntity()] = true;
            m_DirtyRelationships[rel.GetSlot()] = true;
            return true;
        }
        
        public object IsTarget(LocalRelationship rel, LocalEntityInstance sourceInstance, LocalEntityInstance targetInstance)
        {
            return IsTarget(rel,sourceInstance,targetInstance,true);
        }

        public bool IsUserSet(LocalRelationship rel, LocalEntityInstance source)
        {
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            return info.m_UserSet[rel.GetSlotInEntity()];
        }

        public object IsComplete(LocalRelationship rel, LocalEntityInstance source)
        {
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            return info.m_Completeness[rel.GetSlotInEntity()];
        }

        /// <summary>
        /// A source of the wrong entity would index m_Targets with another entity's slot, so it is
        /// rejected up front.
        /// </summary>
        public List GetTargets(LocalRelationship rel, LocalEntityInstance source)
        {
            if (source.GetEntity() != rel.GetSourceEntity())
            {
                throw new IllegalArgumentException("Internal error: Wrong entity for relationship");
            }
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            List targets = info.m_Targets[rel.GetSlotInEntity()];
            if (targets == null) return Collections.EMPTY_LIST;
            // Read-only view of the live list; it reflects later changes but cannot modify the
            // registry.
            return Collections.UnmodifiableList(targets);
        }

        /// <summary>
        /// <para>Returns a list of possible targets for this (instance, rel) pair.  This
        /// includes all existing targets, plus targets for unknown potential numbers and 
        /// hypothetical instances.</para>
        /// </summary>
        /// <returns>a List of RelationshipTarget.</returns>
        /// <param name="rel">The relationship in which to find all possible targets of the given source instance(s).</param>
        /// <param name="source">The instance for which to get possible targets.</param>
        /// <param name="includeNotTargets">Flag to indicate whether all entity instances should be returned, even if they
        /// are known not to be members of the target relationship (if this returns FALSE, the instance will still
        /// be returned if its noted as being almost certainly not a target (some value of NULL) or is unknown of the
        /// target entity member as a target (with a value of Uncertain)).</param>
        internal List GetPossibleTargets(LocalRelationship rel, LocalEntityInstance source, bool includeNotTargets)
        {
            EntityInstanceRelationships relationships = GetEntityInstanceInfo(source);
            List possibleTargets = new ArrayList();
            List knownTargetsAndNotTargets = GetTargets(rel, source);
            int iKnown;
            for (iKnown = 0; iKnown < knownTargetsAndNotTargets.Size(); iKnown++)
            {
                RelationshipTarget existingTarget = (RelationshipTarget)knownTargetsAndNotTargets.Get(iKnown);
                // Known non-targets are dropped unless the caller asked for them; true, null and
                // uncertain entries are always kept.
                if (!Boolean.FALSE.Equals(existingTarget.isTarget) || includeNotTargets)
                {
                    possibleTargets.Add(existingTarget);
                }
            }

            object completeness = relationships.m_Completeness[rel.GetSlotInEntity()];
            
            // A complete relationship whose caller doesn't want non-targets needs only the known
            // entries, since every other instance is then known not to be a target.
            if (Boolean.TRUE.Equals(completeness) && !includeNotTargets)
            {
                return possibleTargets;
            }
            
            // For the primary direction of a containment relationship the unlisted instances are
            // skipped, and only the hypothetical instance below can stand for more.
            if (!rel.IsContainmentRelationship() || !rel.IsPrimaryDirection())
            {
                // If the relationship is a containment relationship, the containment algorithm
                // should create all instances if none actually exist.
                // In this case, we wouldn't want to override that.
                
                int knownNotTargetIndex = 0;
                List allTargetInstances = rel.GetTargetEntity().GetEntityInstances(m_Session);
                LocalRelationship inverseRel = (LocalRelationship)rel.GetSymmetricRelationship();
                
                // add other instances with appropriate targetedness:
                for (int possibleIndex = 0; possibleIndex < allTargetInstances.Size(); possibleIndex++)
                {
                    LocalEntityInstance possible = (LocalEntityInstance)allTargetInstances.Get(possibleIndex);
                    // This walk assumes GetEntityInstances returns instances in the same
                    // identifier order as the sorted target list; otherwise known entries would be
                    // added a second time.
                    if (knownNotTargetIndex < knownTargetsAndNotTargets.Size() && ((RelationshipTarget)knownTargetsAndNotTargets.Get(knownNotTargetIndex)).instance == possible)
                    {
                        knownNotTargetIndex++;
                        continue;
                    }

                    object otherSideTargetedness = IsComplete(inverseRel, possible);
                    // Either side being complete rules the instance out (FALSE). Otherwise an
                    // unknown side gives null and an uncertain side gives Uncertain.
                    object computedTargetedness = TemporalEvaluation.EvaluateWithSlices(new object[] {completeness, otherSideTargetedness}, PossibleTargetEvaluator.INSTANCE);
                    if (computedTargetedness != (object)Boolean.FALSE || includeNotTargets)
                    {
                        possibleTargets.Add(new RelationshipTarget(possible, computedTargetedness));
                    }
                }
            }
            
            // A complete relationship has no unlisted members, so no hypothetical instance is
            // needed.
            if (!Boolean.TRUE.Equals(completeness))
            {
                object isNotTarget;
                if (rel.IsContainmentRelationship() && rel.IsPrimaryDirection())
                {
                    // reverse the logic for a relationship
                    isNotTarget = TemporalEvaluation.EvaluateWithSlices(new object[] {completeness}, NotEvaluator.INSTANCE);
                }
                else
                {
                    // Once the target entity is collected every instance exists, so no further
                    // hypothetical target is possible.
                    isNotTarget = m_Session.IsEntityCollected(rel.GetTargetEntity()) ? Boolean.FALSE : (object)null;
                }
                
                if (!Boolean.FALSE.Equals(isNotTarget))
                {
                    // indicates that *some* instance not listed as a member of this could be.  This places a hypothetical
                    // instance into the set to indicate an unevaluated target.
                    LocalEntityInstance hypotheticalTarget = 
                        (LocalEntityInstance) m_Session.GetHypotheticalEntityInstance(rel.GetTargetEntity()) ;
                    possibleTargets.Add(new RelationshipTarget(hypotheticalTarget, isNotTarget));
                }
            }
            return possibleTargets;
        }

        /// <summary>
        /// <para>Internal method, used to resolve the set of entity instances that are possible targets of a given
        /// relationship, given the source entity instances.  This is mainly useful to reduce the set of all target
        /// entity instances of a relationship such that only possible targets of a given source instance are 
        /// returned.</para>
        /// </summary>
        /// <param name="relationship">The relationship for which to find all possible target entity instances for
        /// a given source entity instance.</param>
        /// <param name="sources">A set of source entity instances for which to return all possible target entity
        /// instances of the given relationship.</param>
        /// <returns>A set of all possible target entity instances for the given source entities in the given relationship.</returns>
        internal Set GetAllPossibleTargetInstances(LocalRelationship relationship, Set sources)
        {
            Set possibleTargetInstances = new HashSet();
            Iterator sourceIterator = sources.Iterator();
            while (sourceIterator.HasNext())
            {
                LocalEntityInstance sourceInstance = (LocalEntityInstance)sourceIterator.Next();
                // Known non-targets are left out (false), so the set holds every instance that may
                // still be a target, the hypothetical one included.
                Iterator targetIterator = GetPossibleTargets(relationship, sourceInstance, false).Iterator();
                while (targetIterator.HasNext())
                {
                    RelationshipTarget possibleTarget = (RelationshipTarget)targetIterator.Next();
                    possibleTargetInstances.Add(possibleTarget.instance);
                }
            }
            return possibleTargetInstances;
        }

        /// <summary>
        /// <para>called when we call removeUserSettings</para>
        /// </summary>
        public void CompleteReverseRelationships()
        {
            // necessary because we have relationships marked complete, but don't have a corresponding one in
            // their inverse...
            Iterator relationshipIterator = m_Session.GetRulebase().GetRelationships().Iterator();
            while (relationshipIterator.HasNext())
            {
                LocalRelationship relationship = (LocalRelationship)relationshipIterator.Next();
                bool shouldComplete = true;
                // Inferred relationships and the non-primary direction of containment are skipped;
                // || and && mean "inferred, or (containment and not primary)".
                if (relationship.IsInferred() || relationship.IsContainmentRelationship() && !relationship.IsPrimaryDirection())
                {
                    shouldComplete = false;
                }
                
                if (shouldComplete)
                {
                    if (m_RelationshipsForCompletion[relationship.GetSlot()] || m_DirtyRelationships[relationship.GetSlot()])
                    {
                        LocalRelationship symmetricRelationship = (LocalRelationship)relationship.GetSymmetricRelationship();
                        // The completion flag is cleared here, but the dirty flag is left for
                        // ProcessDirtyRelationship.
                        m_RelationshipsForCompletion[relationship.GetSlot()] = false;
                        
                        bool isSourceCollected = m_Session.IsEntityCollected(relationship.GetSourceEntity());
                        
                        // The reverse side can be complete only when the source entity is
                        // collected and every source instance has a user-set, complete
                        // relationship; a single exception makes it incomplete.
                        if (isSourceCollected)
                        {
                            Iterator sourceIterator = relationship.GetSourceEntity().GetEntityInstances(m_Session).Iterator();
                            while (sourceIterator.HasNext())
                            {
                                LocalEntityInstance instance = (LocalEntityInstance)sourceIterator.Next();
                                if (!IsUserSet(relationship, instance) 
                                    || !Boolean.TRUE.Equals(IsComplete(relationship, instance)))
                                {
                                    isSourceCollected = false;
                                }
                            }
                        }
                        
                        Iterator targetIterator = relationship.GetTargetEntity().GetEntityInstances(m_Session).Iterator();
                        while (targetIterator.HasNext())
                        {
                            LocalEntityInstance instance = (LocalEntityInstance)targetIterator.Next();
                            // User-set markers on the reverse side are never overwritten.
                            if (!IsUserSet(symmetricRelationship, instance))
                            {
                                // This is intended to do only one thing in all cases: ensure that the 
                                // symmetric relationship has a complete or incomplete marker, even when it is 
                                // not user defined.  (thus the if !IsUserSet)
                                bool isComplete = isSourceCollected;
                                
                                // prove otherwise:
                                // 1) cardinality 1-to-X means that if there are at least one "true" marker, its complete
                                //    otherwise, its incomplete.  Let the algorithm fill this out for us.
                                
                                if (relationship.GetRelationshipType().IsSingleSource())
                                {
                                    bool hasOne = false;
                                    Iterator existingTargets = GetTargets(symmetricRelationship, instance).Iterator();
                                    while (existingTargets.HasNext())
                                    {
                                        RelationshipTarget target = (RelationshipTarget)existingTargets.Next();
                                        if (Boolean.TRUE.Equals(target.isTarget))
                                        {
                                            if (hasOne)
                                            {
                                                throw new IllegalArgumentException("Multiple targets found for relationship "+
                                                                     symmetricRelationship.GetName()+", for entity instance "+instance.GetName());
                                            }
                                            isComplete = true;
                                            hasOne = true;
                                        }
                                    }
                                }
                                
                                // Stored as TRUE or null, never FALSE, which SetComplete would
                                // reject.
                                SetComplete(symmetricRelationship, instance, (isComplete ? Boolean.TRUE : null));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>Process a dirty relationship.  This makes an algorithm run, for all registered source instances in the
        /// given relationship.  Any rules that may be affected by the instances in the relationship are marked as dirty
        /// (possibly having their values changed).</para>
        /// </summary>
        /// <param name="rel">The relationship to process, for any rules that will be affected by these instances.</param>
        public void ProcessDirtyRelationship(LocalRelationship rel)
        {
            // The relationship flag is the gate; per-instance flags are looked at only when it is
            // set, and both are cleared so each change is processed once.
            if (!m_DirtyRelationships[rel.GetSlot()]) return;
            m_DirtyRelationships[rel.GetSlot()] = false;
            Set instances = new HashSet();
            Iterator instanceIterator = rel.GetSourceEntity().GetEntityInstances(m_Session).Iterator();
            while (instanceIterator.HasNext())
            {
                LocalEntityInstance instance = (LocalEntityInstance)instanceIterator.Next();
                // Instances that were never registered have no dirty flags and are skipped;
                // registry entries are not created here.
                EntityInstanceRelationships info = (EntityInstanceRelationships)m_Registry.Get(instance);
                if (info != null && info.m_Dirty[rel.GetSlotInEntity()])
                {
                    info.m_Dirty[rel.GetSlotInEntity()] = false;
                    instances.Add(instance);
                }
            }
            // Called even when the set is empty, for example after a completeness change whose
            // instance flag was already cleared.
            rel.DirtyAffectedRules(instances);
        }

        /// <summary>
        /// This method is used to process all relationships and establish all "dirty" 
        /// relationships to all rules that are affected by these relationship operations.
        /// </summary>
        public void ProcessAllDirtyRelationships()
        {
            // this *could* be more efficient by having a registry of all rels that need this, but its
            // probably not saving any time.  We could keep a registry of all dirty rules that have multi's in 
            // their cs, this shouldn't be a big list.
            Iterator relationshipIterator = m_Session.GetRulebase().GetRelationships().Iterator();
            while (relationshipIterator.HasNext())
            {
                LocalRelationship rel = (LocalRelationship)relationshipIterator.Next();
                // Each call returns at once for a clean relationship, so the cost is one check per
                // relationship plus an instance scan for each dirty one.
                ProcessDirtyRelationship(rel);
            }
        }

        /// <summary>
        /// This method is used to set the user flag in LocalSession 
        /// when a relationship target is set, versus undefined.
        /// </summary>
        /// <param name="rel">The rulebase Relationship instance to set the User Defined flag for in the session for the given entity instance.</param>
        /// <param name="source">The instance of the source entity in the relationship to set the User Defined flag for in the session.</param>
        /// <param name="isUserSet">true/false on whether the flag is set or not.</param>
        public void SetUserSet(LocalRelationship rel, LocalEntityInstance source, bool isUserSet)
        {
            EntityInstanceRelationships info = GetEntityInstanceInfo(source);
            info.m_UserSet[rel.GetSlotInEntity()] = isUserSet;
        }

        /// <summary>
        /// Replaces the whole user-set state of one source's relationship. All three arguments null
        /// resets it; otherwise the given targets and non-targets replace every existing link.
        /// </summary>
        public void SetRelationship(LocalRelationship rel, LocalEntityInstance source, List targets, List notTargets, object isComplete)
        {
            EntityInstanceRelationships relationships = GetEntityInstanceInfo(source);
            LocalRelationship reverse = (LocalRelationship)rel.GetSymmetricRelationship();

            // Any non-null argument counts as a user setting, even empty lists.
            bool wantUserSetFlag = isComplete != null || targets != null || notTargets != null;

            // null, null, null, means unset.
            if (!wantUserSetFlag)
            {
                // clear out all targets:
                List currTargets = relationships.m_Targets[rel.GetSlotInEntity()];
                if (currTargets != null)
                {
                    int i = 0;
                    while (i < currTargets.Size())
                    {
                        RelationshipTarget target = (RelationshipTarget) currTargets.Get(i);
                        // A link the other side's user set is kept, because removing it would
                        // contradict that user's setting.
                        if (!IsUserSet(reverse, target.instance))
                        {
                            this.RemoveTargetOneWay(reverse, target.instance, source);
                            // The element was removed at i, so the loop doesn't advance; the next
                            // entry has moved into slot i.
                            currTargets.Remove(i);
                            // reset the dirty attributes
                            relationships.m_Dirty[rel.GetSlotInEntity()] = true;
                            m_DirtyRelationships[rel.GetSlot()] = true;
                            // do not increment i, since we've already removed the element at that index - the next
                            // element is now at index i
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                // After a reset both directions need their completeness markers rebuilt by
                // CompleteReverseRelationships.
                m_RelationshipsForCompletion[reverse.GetSlot()] = true;
                m_RelationshipsForCompletion[rel.GetSlot()] = true;
            }
            else // there are args to this method (i.e., it's not a general reset of a rel)
            {
                // Ensure no reverse contradictions exist:
                if (rel.IsSingleTarget() && targets != null && targets.Size() > 1)
                {
                    throw new IllegalArgumentException("Unable to set "+rel.GetRelationshipType().GetName()+" relationship "+
                          rel.GetName()+" to have multiple targets");
                }
                // Merged collects every instance given as a target or non-target; it is used below
                // to find old links that the complete set will drop.
                Set merged = new HashSet();
                if (targets != null)
                {
                    for (int i = 0; i < targets.Size(); i++)
                    {
                        LocalEntityInstance instance = (LocalEntityInstance) targets.Get(i);
                        merged.Add(instance);
                        if (!IsCompatible(rel, source, instance,Boolean.TRUE))
                        {
                            throw new IllegalArgumentException("Incompatible reverse relationship.  "+source.GetName()+
                                " cannot have "+instance.GetName()+" as a member of relationship "+rel.GetName()+" because "+
                                "a reverse relationship contradicts this.");
                        }
                    }
                }
                
                if (notTargets != null)
                {
                    for (int i = 0; i < notTargets.Size(); i++)
                    {
                        LocalEntityInstance instance = (LocalEntityInstance) notTargets.Get(i);
                        merged.Add(instance);
                        if (!IsCompatible(rel, source, instance,Boolean.FALSE))
                        {
                            throw new IllegalArgumentException("Incompatible reverse relationship.  "+source.GetName()+
                                " must have "+instance.GetName()+" as a member of relationship "+rel.GetName()+" because "+
                                "the reverse relationship requires this.");
                        }
                    }
                }
                
                // Under a complete set, old entries not named again turn into non-targets, so each
                // must agree with a user-set reverse side that would otherwise hold them as
                // targets.
                if (isComplete == (object)Boolean.TRUE)
                {
                    // Ensure that all 'true' entries of an existing relationship are contained in merged
                    List oldTargets = relationships.m_Targets[rel.GetSlotInEntity()];
                    if (oldTargets != null)
                    {
                        for (int i = 0; i < oldTargets.Size(); i++)
                        {
                            RelationshipTarget target = (RelationshipTarget) oldTargets.Get(i);
                            if (!merged.Contains(target.instance))
                            {
                                if (!IsCompatible(rel, source, target.instance, Boolean.FALSE))
                                {
                                    throw new IllegalArgumentException("Incompatible reverse relationship.  "+source.GetName()+
                                          " must have "+target.instance.GetName()+" as a member of relationship "+rel.GetName()+
                                          " because the reverse relationship requires this.");
                                }
                            }
                        }
                    }
                }
                // Clearing first means entries named in neither list are dropped; an instance in
                // both lists ends up as FALSE because non-targets are set last.
                ClearTargets(rel,source);
                if (targets != null)
                {
                    Iterator targetIterator = targets.Iterator();
                    while (targetIterator.HasNext())
                    {
                        LocalEntityInstance instance = (LocalEntityInstance)targetIterator.Next();
                        SetTarget(rel, source, instance, Boolean.TRUE);
                    }
                }
                if (notTargets != null)
                {
                    Iterator notTargetIterator = notTargets.Iterator();
                    while (notTargetIterator.HasNext())
                    {
                        LocalEntityInstance instance = (LocalEntityInstance)notTargetIterator.Next();
                        SetTarget(rel, source, instance, Boolean.FALSE);
                    }
                }
            }

            // This runs for a reset too, storing null completeness; SetComplete throws if
            // isComplete is FALSE.
            SetComplete(rel, source, isComplete);
            // Written directly, and only after SetComplete has accepted isComplete.
            relationships.m_UserSet[rel.GetSlotInEntity()] = wantUserSetFlag;
        }

        /// <summary>
        /// <para>This will ensure that an incoming source instance is compatible with the given target instance.</para>
        /// <para>A logical characteristic of many-to-many relationships, as well as functional relationships, that if an
        /// source instance has already had targets defined, these targets cannot be overwritten with incompatible
        /// relationship targets.  500000 cannot work in Boston and Plano at the same time, for example.</para>
        /// </summary>
        private bool IsCompatible(LocalRelationship rel, LocalEntityInstance source, LocalEntityInstance target, object isATarget)
        {
            LocalRelationship reverse = (LocalRelationship)rel.GetSymmetricRelationship();
            
            // If we're setting something the user has already set, we have to ensure
            // this reverse check to avoid contradictions, otherwise, we can allow users
            // to set whatever relationships they want.
            if (!IsUserSet(reverse, target)) return true;
            
            object reverseSideValue = IsTarget(reverse, target, source, false);
            if (isATarget == null)
            {
                // Asking for unknown requires the reverse side to be unknown as well.
                return reverseSideValue == null; 
            }
            else
            {
                return isATarget.Equals(reverseSideValue);
            }
        }

        /// <summary>
        /// This method is used to clear out all relationships (as sources and 
        /// targets) when an instance is removed
        /// </summary>
        internal bool RemoveEntityInstance(LocalEntityInstance instance)
        {
            // Clears the instance's links as a source for every relationship of its entity, along
            // with each reverse entry; its own completeness and user flags stay in the registry.
            Iterator relationshipIterator = instance.GetEntity().GetRelationships().Iterator();
            while (relationshipIterator.HasNext())
            {
                LocalRelationship rel = (LocalRelationship)relationshipIterator.Next();
                this.ClearTargets(rel, instance); 
            }
            return true;
        }
        
        /// <summary>
        /// Flags that a certain relationship needs to be updated such that all instances in its source entity has a 
        /// complete/incomplete marker.
        /// </summary>
        internal void MarkForCompletion(LocalRelationship rel)
        {
            m_RelationshipsForCompletion[rel.GetSlot()] = true;
        }

        /// <summary>
        /// Rules depending on sources whose relationship is not known complete get re-evaluated;
        /// unregistered sources have no flags to set and are skipped.
        /// </summary>
        internal void MarkDirtyForAllSourcesWhereUnknown(LocalRelationship rel)
        {
            m_DirtyRelationships[rel.GetSlot()] = true;
            Iterator instanceIterator = rel.GetSourceEntity().GetEntityInstances(m_Session).Iterator();
            while (instanceIterator.HasNext())
            {
                LocalEntityInstance instance = (LocalEntityInstance)instanceIterator.Next();
                // Reference comparison; only the shared TRUE instance counts as complete.
                if ((object)Boolean.TRUE != IsComplete(rel, instance))
                {
                    EntityInstanceRelationships info = (EntityInstanceRelationships)m_Registry.Get(instance);
                    if (info == null) continue;
                    info.m_Dirty[rel.GetSlotInEntity()] = true;
                }
            }
        }
        
        //==================
        // INNER CLASSES
        //==================

        /// <summary>
        /// <para>Internal convenience data class, used to store the relationship data for a given LocalEntityInstance instance.</para>
        /// </summary>
        private sealed class EntityInstanceRelationships : Serializable
        {
            /// <summary>
            /// Each array is indexed by the relationship's GetSlotInEntity(), not by GetSlot(),
            /// which indexes the registry-wide arrays.
            /// </summary>
            public List[] m_Targets;
            
            /// <summary>
            /// Each entry is TRUE (complete), null (incomplete or unknown), or Uncertain;
            /// SetComplete never stores FALSE.
            /// </summary>
            public object[] m_Completeness;
            
            public bool[] m_UserSet;
            
            public bool[] m_Dirty;
        
            /// <summary>
            /// <para>Create the relationship data holder, given the relationships in the given entity.</para>
            /// <para>This creates a member for each relationship held by the entity.</para>
            /// <list type="number">
            /// <item>m_Targets</item>
            /// <item>m_Completeness</item>
            /// <item>m_UserSet</item>
            /// <item>m_Dirty</item>
            /// </list>
            /// </summary>
            /// <param name="entity">The entity to create a list of relationships for.</param>
            public EntityInstanceRelationships(Entity entity)
            {
                m_Targets = new List[entity.GetRelationshipCount()];
                m_Completeness = new object[entity.GetRelationshipCount()];
                m_UserSet = new bool[entity.GetRelationshipCount()];
                m_Dirty = new bool[entity.GetRelationshipCount()];
            }
        }

        /// <summary>
        /// <para>Slice evaluator used in the queries for relationship tests.</para>
        /// </summary>
        private class IsTargetEvaluator : SliceEvaluator
        {
            public static readonly IsTargetEvaluator INSTANCE = new IsTargetEvaluator();
            
            public virtual object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
            {
                // Params are: this side's own entry, this side's completeness, and the reverse
                // side's completeness. An explicit entry always wins.
                if (Params[0] is Boolean || Params[0] == (object)Uncertain.INSTANCE)
                {
                    return Params[0];
                }
                // With no entry, a complete marker on either side rules the target out; otherwise
                // it stays unknown.
                if (Params[1] == (object)Boolean.TRUE || Params[2] == (object)Boolean.TRUE)
                {
                    return Boolean.FALSE;
                }
                return null;
            }
        }

        private sealed class PossibleTargetEvaluator : SliceEvaluator
        {
            public static readonly PossibleTargetEvaluator INSTANCE = new PossibleTargetEvaluator();

            public object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
            {
                if (Boolean.TRUE.Equals(Params[0]) || Boolean.TRUE.Equals(Params[1]))
                {
                    return Boolean.FALSE;
                }
                else if (Params[0] == null || Params[1] == null)
                {
                    return null;
                }
                else if (Params[0] == (object)Uncertain.INSTANCE || Params[1] == (object)Uncertain.INSTANCE)
                {
                    return Uncertain.INSTANCE;
                }
                else
                {
                    // Only TRUE, null or Uncertain are valid completeness values; anything else,
                    // including FALSE, reaches here.
                    throw new IllegalArgumentException("illegal value found for completeness of a relationship");
                }
            }
        }
		
        private sealed class NotEvaluator : SliceEvaluator
        {
            public static readonly NotEvaluator INSTANCE = new NotEvaluator();

            public object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
            {
                // Non-Boolean values such as null or Uncertain pass through unchanged.
                if (Params[0] is Boolean)
                {
                    return Boolean.ValueOf(!((Boolean) Params[0]).BooleanValue());
                }
                return Params[0];
            }
        }
}
}
