/*
 * Decides which instances of an entity contained under a parent instance may remain, using
 * relationship chains that lead from the parent entity down to that entity.
 * AddInferredInstanceRelationship turns each given relationship into a parent-first chain stored
 * in m_InferredInstanceRelationships. Think, GetProvedObjects, BackwardChainRelationship and
 * VisitExpressions all read those chains. When a parent instance is thought, Think first deletes
 * contained instances that no chain's reversed final link reaches. It then walks each chain from
 * the parent to find out whether its links are complete, and records the result as completeness on
 * the reversed links and on the containing relationship. With no chains added, Think deletes every
 * contained instance it finds.
 */
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{

	using ExpressionVisitor = Oracle.Determinations.Engine.Local.Eval.ExpressionVisitor;
	using Relevance = Oracle.Determinations.Engine.Local.Eval.Relevance;
	using ArrayList = Oracle.Determinations.Masquerade.Util.ArrayList;
	using Collection = Oracle.Determinations.Masquerade.Util.Collection;
	using Collections = Oracle.Determinations.Masquerade.Util.Collections;
	using HashSet = Oracle.Determinations.Masquerade.Util.HashSet;
	using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
	using List = Oracle.Determinations.Masquerade.Util.List;
	using Set = Oracle.Determinations.Masquerade.Util.Set;
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using IllegalStateException = Oracle.Determinations.Masquerade.Lang.IllegalStateException;
	using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

	public sealed class EntityInstanceContainmentRule : AbstractRule
	{
	  /// <summary>
	  /// The entity whose instances Think deletes and marks complete; the base class is given this
	  /// entity's parent, so the instance passed to Think is a parent instance.
	  /// </summary>
	  private readonly LocalEntity m_InferredEntity;

	  /// <summary>
	  /// Each element is itself a List of LocalRelationship ordered from the parent entity
	  /// downwards, and its last element targets m_InferredEntity, as
	  /// AddInferredInstanceRelationship enforces.
	  /// </summary>
	  private List m_InferredInstanceRelationships = new ArrayList();

	  public EntityInstanceContainmentRule(LocalEntity inferredEntity) : base((LocalEntity) inferredEntity.GetParentEntity())
	  {
		m_InferredEntity = inferredEntity;
	  }

	  /// <summary>
	  /// The order of relationships is from the parent to the inferred element
	  /// </summary>
	  public void AddInferredInstanceRelationship(LocalRelationship relationship)
	  {
		// Only relationships ending at the inferred entity are accepted, so the reverse of a
		// chain's last link always starts at the inferred entity.
		if (relationship.GetTargetEntity() != m_InferredEntity)
		{
		  throw new IllegalArgumentException("relationship does not target instances of correct type");
		}
		LocalRelationship reach_relationship = relationship;
		List l = new ArrayList();
		while (true)
		{
		  // Inserting at index 0 while climbing builds the chain parent-first: for a relationship
		  // A→Inferred where A is contained by the parent P, the list becomes [P→A, A→Inferred].
		  l.Add(0, reach_relationship);
		  // Stops once a link starts at the parent entity; a relationship whose source is the
		  // parent itself gives a one-element chain.
		  if (reach_relationship.GetSourceEntity() == m_InferredEntity.GetParentEntity())
		  {
			break;
		  }
		  // Reaching a global entity before the parent means the relationship's source is not
		  // under the parent, so no chain can be formed.
		  if (reach_relationship.GetSourceEntity().IsGlobal())
		  {
			throw new IllegalArgumentException("relationship does not share a parent with the inferred entity");
		  }
		  // Climbs one level by taking the source entity's containing relationship as the next,
		  // higher link.
		  reach_relationship = (LocalRelationship) reach_relationship.GetSourceEntity().GetContainingRelationship();
		}
		m_InferredInstanceRelationships.Add(l);
	  }

	  public override List GetProvedObjects()
	  {
		List provedObjects = new ArrayList();
		// The containing relationship is always proved, followed by one reversed final link per
		// chain.
		provedObjects.Add(m_InferredEntity.GetContainingRelationship());
		for (int i = 0; i < m_InferredInstanceRelationships.Size(); i++)
		{
		  List inferred_relationship = (List) m_InferredInstanceRelationships.Get(i);
		  LocalRelationship inferred_relationship_entry = (LocalRelationship) inferred_relationship.Get(inferred_relationship.Size() - 1);
		  // Reverse of the chain's final link, which starts at the inferred entity; Think sets its
		  // completeness for each contained instance.
		  LocalRelationship symmetric_relationship = (LocalRelationship) inferred_relationship_entry.GetSymmetricRelationship();
		  provedObjects.Add(symmetric_relationship);
		}
		return Collections.UnmodifiableList(provedObjects);
	  }

	  public override void Think(LocalSession session, List instances)
	  {
		base.Think(session, instances);
		// Runs after the base class has handled the given instances.
		session.UpdateEntityCollected(m_InferredEntity);
	  }

	  protected internal override void Think(LocalEntityInstance instance)
	  {
		/* The instance may have been deleted as a consequence of thinking the inference rules in this
		 * same element */
		LocalSession session = instance.GetLocalSession();
		RelationshipRegistry rels = session.GetRelationships();
		// Children of the inferred entity under this parent instance; the list is fetched again
		// after the deletions below.
		List inferred_instances = instance.GetChildren(m_InferredEntity);

		/* First delete all the instantiated entities that no longer associate with the parent
		   entities */
		Iterator inferred_instance_relationships_iter;
		List all_to_delete = new ArrayList();
		Iterator inferred_instances_iter = inferred_instances.Iterator();

		LocalEntityInstance inferred_instance;
		bool associates_with_none_of_the_parents;
		List inferred_instance_relationship;
		LocalRelationship relationship_back_to_parent;
		LocalRelationship relationship_from_parent;
		while (inferred_instances_iter.HasNext())
		{
		  inferred_instance = (LocalEntityInstance) inferred_instances_iter.Next();
		  // Becomes true as soon as any chain's reversed final link has at least one target from
		  // this child; the child is kept only in that case.
		  associates_with_none_of_the_parents = false;
		  inferred_instance_relationships_iter = m_InferredInstanceRelationships.Iterator();
		  while (inferred_instance_relationships_iter.HasNext())
		  {
			inferred_instance_relationship = (List) inferred_instance_relationships_iter.Next();
			relationship_back_to_parent = (LocalRelationship) inferred_instance_relationship.Get(inferred_instance_relationship.Size() - 1);
			relationship_from_parent = (LocalRelationship) relationship_back_to_parent.GetSymmetricRelationship();
			if (rels.GetTargets(relationship_from_parent, inferred_instance).Size() > 0)
			{
			  associates_with_none_of_the_parents = true;
			  break;
			}
		  }
		  if (! associates_with_none_of_the_parents)
		  {
			all_to_delete.Add(inferred_instance);
		  }
		}

		// Deletions are carried out only after the scan, so the scan never runs over a child list
		// whose members are being removed.
		for (int i = 0; i < all_to_delete.Size(); i++)
		{
		  session.DeleteEntityInstanceInternal((LocalEntityInstance)all_to_delete.Get(i));
		}

		// Read again so that completeness below is set only on children that survived the
		// deletions.
		inferred_instances = instance.GetChildren(m_InferredEntity);

		/* Now check that any parent that associate with all the inferred instances then it contains them too */
		Boolean satisfied = Boolean.TRUE;
		// For each chain the result is TRUE when every link is complete for every instance
		// reached, and null otherwise; the overall satisfied value becomes null if any chain gives
		// null.
		inferred_instance_relationships_iter = m_InferredInstanceRelationships.Iterator();
		while (inferred_instance_relationships_iter.HasNext())
		{
		  inferred_instance_relationship = (List) inferred_instance_relationships_iter.Next();
		  relationship_back_to_parent = (LocalRelationship) inferred_instance_relationship.Get(inferred_instance_relationship.Size() - 1);
		  Boolean local_satisfied = Boolean.TRUE;

		  Set sources = new HashSet();
		  sources.Add(instance);
		  // Walks the chain one link at a time from the parent instance, replacing the source set
		  // with the union of the link's targets; for [P→A, A→Inferred] it checks P→A on the
		  // parent, then A→Inferred on every A instance found.
		  for (int i = 0; i < inferred_instance_relationship.Size(); i++)
		  {
				LocalRelationship r = (LocalRelationship) inferred_instance_relationship.Get(i);
				Set new_sources = new HashSet();
				Iterator sources_iter = sources.Iterator();
				while (sources_iter.HasNext())
				{
					LocalEntityInstance source = (LocalEntityInstance) sources_iter.Next();
					// Any answer other than TRUE, FALSE and null included, makes both this chain
					// and the whole rule unknown.
					if (rels.IsComplete(r, source) != Boolean.TRUE)
					{
					  local_satisfied = null;
					  satisfied = null;
					  // Leaves only the loop over sources; the check below then leaves the loop
					  // over links.
					  break;
					}
					Iterator targets_iter = rels.GetTargets(r, source).Iterator();
					while (targets_iter.HasNext())
					{
					  RelationshipTarget target = (RelationshipTarget) targets_iter.Next();
					  new_sources.Add(target.instance);
					}
				}
				if (local_satisfied == null)
				{
					  break;
				}
				sources = new_sources;
		  }

		  relationship_from_parent = (LocalRelationship) relationship_back_to_parent.GetSymmetricRelationship();
		  inferred_instances_iter = inferred_instances.Iterator();
		  while (inferred_instances_iter.HasNext())
		  {
			inferred_instance = (LocalEntityInstance) inferred_instances_iter.Next();
			// Every surviving child gets the same completeness for the reversed final link, either
			// TRUE or null, never FALSE.
			rels.SetComplete(relationship_from_parent, inferred_instance, local_satisfied);
		  }
		  // Processed once per chain, after all children have been updated.
		  rels.ProcessDirtyRelationship(relationship_from_parent);
		}
		LocalRelationship containing = (LocalRelationship) m_InferredEntity.GetContainingRelationship();
		// The parent's containing relationship is complete only if every chain was; with no chains
		// it stays TRUE.
		rels.SetComplete(containing, instance, satisfied);
		rels.ProcessDirtyRelationship(containing);
	  }

	  public override void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter, Relevance ruleRelevance)
	  {
		// The rule proves only relationships, so attribute backward chaining is rejected.
		throw new IllegalStateException("This rule does not prove any attribute");
	  }

	  public override void BackwardChainRelationship(LocalEntityInstance instance, LocalRelationship relationship, BackwardChainReporter reporter, Relevance ruleRelevance)
	  {
		// For the containing relationship, every chain is backward chained from this parent
		// instance down to the inferred entity.
		if (relationship == m_InferredEntity.GetContainingRelationship())
		{
		  RelationshipRegistry relationships = instance.GetLocalSession().GetRelationships();

		  /* Courtesy of Inferred parent instance hack, get all instances in the chain from the parent instance to all
		   * instances of the inferred entity */

		  Iterator chain_iter = m_InferredInstanceRelationships.Iterator();
		  while (chain_iter.HasNext())
		  {
			List chain = (List) chain_iter.Next();
			BackwardChainInferredInstanceChain(instance, chain, reporter, ruleRelevance);
		  }
		}
		else
		{
		  // Any other relationship is treated as one of the reversed final links; the work goes to
		  // the rule proving its symmetric relationship, which must be an EntityInstanceRule.
		  AbstractRule rule = ((LocalRelationship) relationship.GetSymmetricRelationship()).GetProvingRule();
		  if (!(rule is EntityInstanceRule))
		  {
			throw new IllegalArgumentException("This rule does not prove this relationship");
		  }
		  rule.BackwardChainRelationship(instance, relationship, reporter, ruleRelevance);
		}
	  }

	  /// <summary>
	  /// Walks one chain level by level: each link is backward chained from every instance at the
	  /// current level before that link's possible targets become the next level, so targets are
	  /// looked up only after the link has been chased.
	  /// </summary>
	  private void BackwardChainInferredInstanceChain(LocalEntityInstance instance, List chain, BackwardChainReporter reporter, Relevance ruleRelevance)
	  {
		RelationshipRegistry relationships = instance.GetLocalSession().GetRelationships();
		Set cur_instances = new HashSet();
		cur_instances.Add(instance);
		Iterator chain_iter = chain.Iterator();
		while (chain_iter.HasNext())
		{
		  LocalRelationship r = (LocalRelationship) chain_iter.Next();
		  Iterator instancesIterator = cur_instances.Iterator();
		  while (instancesIterator.HasNext())
		  {
			LocalEntityInstance current_instance = (LocalEntityInstance) instancesIterator.Next();
			/* Chase up all the references to the next entity */
			r.BackwardChain(current_instance, reporter, false, false, ruleRelevance);
		  }
		  cur_instances = relationships.GetAllPossibleTargetInstances(r, cur_instances);
		}
	  }

	  public override void VisitExpressions(ExpressionVisitor visitor, object arg)
	  {
		Iterator iter = m_InferredInstanceRelationships.Iterator();
		while (iter.HasNext())
		{
		  List relationship_chain = (List) iter.Next();
		  int i;
		  /* Visit starting from the parent, i.e. in reverse order */
		  for (i = 0; i < relationship_chain.Size(); i++)
		  {
			LocalRelationship r = (LocalRelationship) relationship_chain.Get(i);
			// Enters links from the parent downwards, which is index order, and stops at the first
			// link the visitor declines; that declined link is not left afterwards.
			if (! visitor.EnterRelationship(r, false, arg))
			{
			  break;
			}
		  }
		  // Leaves only the entered links, innermost first: if the visitor declines index 1 of a
		  // three-link chain, i is 1 and only index 0 is left.
		  while (i-- > 0)
		  {
			LocalRelationship r = (LocalRelationship) relationship_chain.Get(i);
			visitor.LeaveRelationship(r, arg);
		  }
		}
	  }
	}

}
