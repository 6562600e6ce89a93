using System;
using System.Collections.Generic;

using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{

    /// <summary>
    /// An object that builds and maintains a containment model.
    /// 
    /// <para>
    /// This contains entities that contain other entities, as well as entities that are
    /// collected by other entities. Entities that have parent-child relationships are
    /// said to be "contained" in the parent entity. Entities that have relationships with
    /// a parent/container but are NOT contained are "collected" into the parent/container.
    /// When the data model has retraction turned on, when a container entity instance is
    /// retracted all its contained children instances are retracted, as well as instances of
    /// entities "collected" by such entity when they are not used in any way, such as a relationship (the
    /// algorithm used to figure out required-ness is separate).
    /// 
    /// </para>
    /// </summary>
    public sealed class ContainmentModel : Serializable
    {

        /// <summary>
        /// Keyed by target entity, each value is the single containment relationship that contains
        /// that entity.
        /// </summary>
        private readonly Hashtable containmentByTargetEntity = new Hashtable(); // target, relationship
        /// <summary>
        /// Keyed by source entity, each value is a list of the containment relationships it owns.
        /// </summary>
        private readonly Hashtable containmentBySourceEntity = new Hashtable(); // source, list
        private readonly Set collectedRelationships = new HashSet();

        public ContainmentModel(Rulebase rulebase)
        {
            Build(rulebase);
        }

        private void Build(Rulebase rb)
        {
            Masquerade.Util.List entities = rb.GetEntities();
            for (int ci = entities.Size(), i = 0; i < ci; ++i)
            {
                Entity ent = (Entity)entities.Get(i);
                Masquerade.Util.List rels = ent.GetRelationships();
                for (int cj = rels.Size(), j = 0; j < cj; ++j)
                {
                    Relationship rel = (Relationship)rels.Get(j);
                    // Only primary-direction relationships are recorded, so each relationship pair
                    // is registered once.
                    if (rel.IsPrimaryDirection())
                    {
                        if (rel.IsContainmentRelationship())
                        {
                            SetContained(rel);
                        }
                        else
                        {
                            SetCollected(rel);
                        }
                    }
                }
            }
        }

        private void SetContained(Relationship rel)
        {
            Relationship contain = (Relationship)containmentByTargetEntity.Get(rel.GetTargetEntity());
            // Registering the same relationship again is allowed; a different one for the same
            // target throws, so each entity has at most one container.
            if (contain == null)
            {
                containmentByTargetEntity.Put(rel.GetTargetEntity(), rel);
            }
            else if (contain != rel)
            {
                throw new IllegalArgumentException("Conflicting containment relationships, both " + "'" + rel.GetName() + "' and '" + contain.GetName() + "' are used to collect entity " + "'" + rel.GetTargetEntity().GetName() + "'");
            }

            Masquerade.Util.List relList = (Masquerade.Util.List)containmentBySourceEntity.Get(rel.GetSourceEntity());
            if (relList == null)
            {
                relList = new ArrayList();
                containmentBySourceEntity.Put(rel.GetSourceEntity(), relList);
            }
            relList.Add(rel);
        }

        private void SetCollected(Relationship rel)
        {
            collectedRelationships.Add(rel);
        }

        public Masquerade.Util.List GetContainmentRelationships(Entity parentEntity)
        {
            Masquerade.Util.List list = (Masquerade.Util.List)containmentBySourceEntity.Get(parentEntity);
            if (list == null)
            {
                return Oracle.Determinations.Masquerade.Util.Collections.EMPTY_LIST;
            }
            else
            {
                return Oracle.Determinations.Masquerade.Util.Collections.UnmodifiableList(list);
            }
        }

        /// <summary>
        /// Marks entity instance data in the given <code>Session</code> as required.
        /// 
        /// <para>
        /// This information is used when this session is cloned. It is also used to automatically
        /// delete entity instance data that is not required or relevant.
        /// 
        /// </para>
        /// </summary>
        /// <param name="sess"> the session whose contained data is to be marked </param>
        public void MarkRequiredData(Session sess, RelevanceReport relevance)
        {
            // Entities that need their containers marked are gathered first and processed after
            // the scan, so each is handled once.
            Set entitiesToCollect = new HashSet();

            //
            // Step 1: Find relationship instances that are relevant
            //
            Masquerade.Util.Iterator entIter = sess.GetRulebase().GetEntities().Iterator();
            while (entIter.HasNext())
            {
                Entity ent = (Entity)entIter.Next();
                Masquerade.Util.Collection entityInstances = ent.GetEntityInstances(sess);
                Masquerade.Util.Iterator relIter = ent.GetRelationships().Iterator();
                while (relIter.HasNext())
                {
                    Relationship rel = (Relationship)relIter.Next();
                    // Collected relationships and the containing relationship of the target are
                    // skipped; only other relationships start the marking.
                    if (!collectedRelationships.Contains(rel) && containmentByTargetEntity.Get(rel.GetTargetEntity()) != rel)
                    {
                        Masquerade.Util.Iterator instIter = entityInstances.Iterator();
                        while (instIter.HasNext())
                        {
                            EntityInstance inst = (EntityInstance)instIter.Next();
                            if (relevance.IsRelationshipRelevant(inst, rel))
                            {
                                MarkRequiredRelationship(inst, rel, relevance, entitiesToCollect);
                            }
                        }
                    }
                }
            }

            Masquerade.Util.Set alreadyMarked = new HashSet();

            entIter = entitiesToCollect.Iterator();
            while (entIter.HasNext())
            {
                Entity ent = (Entity)entIter.Next();
                MarkEntityCollectionRequired(sess, ent, relevance, alreadyMarked);
            }
        }

        private void MarkRequiredRelationship(EntityInstance entInst, Relationship rel, RelevanceReport relevance, Masquerade.Util.Set entitiesToCollect)
        {
            Relationship symm = rel.GetSymmetricRelationship();
            // Only when the reverse direction is a collected relationship are its source instances
            // marked relevant.
            if (collectedRelationships.Contains(symm))
            {
                Masquerade.Util.Iterator instanceIter = symm.GetSourceEntity().GetEntityInstances(entInst.GetSession()).Iterator();
                while (instanceIter.HasNext())
                {
                    EntityInstance inst = (EntityInstance)instanceIter.Next();
                    relevance.GetOrCreateEntity(inst.GetEntity()).GetOrCreateInstance(inst).SetRelationshipRelevant(symm);
                }

                // For a single-source reverse relationship the source entity is not queued for
                // container marking.
                if (!symm.GetRelationshipType().IsSingleSource())
                {
                    entitiesToCollect.Add(symm.GetSourceEntity());
                }
            }
        }

        private void MarkEntityCollectionRequired(Session sess, Entity ent, RelevanceReport relevance, Masquerade.Util.Set alreadyMarked)
        {
            // The set stops repeated visits, ending the upward walk through containers and
            // guarding against cycles.
            if (alreadyMarked.Contains(ent))
            {
                return;
            }
            alreadyMarked.Add(ent);

            Relationship rel = (Relationship)containmentByTargetEntity.Get(ent);
            if (rel == null)
            {
                // not contained
                return;
            }

            Entity srcEnt = rel.GetSourceEntity();
            Masquerade.Util.Iterator instanceIter = srcEnt.GetEntityInstances(sess).Iterator();
            while (instanceIter.HasNext())
            {
                EntityInstance inst = (EntityInstance)instanceIter.Next();
                // Uses GetInstance, not GetOrCreateInstance, so it expects each source instance to
                // already have a relevance entry.
                relevance.GetOrCreateEntity(srcEnt).GetInstance(inst).SetRelationshipRelevant(rel);
            }

            // Recurses up the containment chain so every ancestor container is marked as well.
            MarkEntityCollectionRequired(sess, srcEnt, relevance, alreadyMarked);
        }
    }
}
