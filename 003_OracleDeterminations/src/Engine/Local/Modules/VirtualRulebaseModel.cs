using System;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Exceptions;

namespace Oracle.Determinations.Engine.Local.Modules
{
	/// <summary> Represents the core model of a rulebase. This model may exist in isolation from
	/// the rulebase itself. In this way, rulebase composition is possible as well as
	/// verification of rule logic without the need for a scope.
	/// 
	/// </summary>
	sealed class VirtualRulebaseModel
	{

		private Module rootModule;
		private readonly Map entities = new HashMap();
		private readonly Map relationships = new HashMap();
		private readonly System.String name;
		private Map entsByVirtualId;
		private Map entIdsByVirtualEnt;
		private Map relsByVirtualId;
		private Map relIdsByVirtualRel;

		/// <summary> Constructs a new <code>VirtualRulebaseModel</code>.</summary>
		/// <param name="rootModule">the root module of the model
		/// 
		/// </param>
		internal VirtualRulebaseModel(Module rootModule)
		{
			name = rootModule.GetName();
			this.rootModule = rootModule;
		}

		/// <summary> Gets a relationship from the rulebase with relId.
		/// 
		/// </summary>
		/// <param name="relId">- the name of the relationship required.
		/// </param>
		/// <returns> the <code>VirtualModelRelationship</code> in this rulebase which matches
		/// relId.
		/// 
		/// </returns>
		public VirtualModelRelationship GetRelationship(System.String relId)
		{
			// Valid only after FinaliseModel has run; before that the lookup map is null. Keys are
			// model names, so aliases merged during finalisation resolve to the surviving entry.
			return (VirtualModelRelationship)relsByVirtualId.Get(relId);
		}

		/// <summary> Gets the relationships of this rulebase.
		/// 
		/// </summary>
		/// <returns> a <code>Collection</code> containing each of the
		/// relationships as <code>VirtualModelRelationship</code>s.
		/// 
		/// </returns>
		public Collection GetRelationships()
		{
			// Returns the key view of the finalised map, so it reflects later ReplaceRef calls and
			// holds one entry per model name after merging.
			return relIdsByVirtualRel.KeySet();
		}

		/// <summary> Gets an entity from the rulebase with entId.
		/// 
		/// </summary>
		/// <param name="entId">- the name of the entity required.
		/// </param>
		/// <returns> the <code>VirtualModelEntity</code> in this rulebase which
		/// matches entId.
		/// 
		/// </returns>
		public VirtualModelEntity GetEntity(System.String entId)
		{
			return (VirtualModelEntity)entsByVirtualId.Get(entId);
		}

		/// <summary> Gets the entities of this rulebase.
		/// 
		/// </summary>
		/// <returns> a <code>Collection</code> containing each of the
		/// entities as <code>VirtualModelEntity</code>s.
		/// 
		/// </returns>
		public Collection GetEntities()
		{
			return entIdsByVirtualEnt.KeySet();
		}

		/// <summary> Returns the name of this rulebase model.</summary>
		/// <returns> the name of this rulebase model.
		/// </returns>
		public System.String GetName()
		{
			return name;
		}

		/// <summary> Returns the root <code>Module</code> from which this model was constructed.</summary>
		/// <returns> the root <code>Module</code> of this model.
		/// </returns>
		public Module GetRootModule()
		{
			return rootModule;
		}

		/// <summary>
		/// Entities are kept in an identity-keyed map until FinaliseModel; duplicates by name are
		/// allowed here and resolved there.
		/// </summary>
		internal VirtualModelEntity AddEntity(ModuleEntity ent)
		{
			VirtualModelEntity mEnt = new VirtualModelEntity(ent);
			entities.Put(mEnt, mEnt);
			mEnt.Attach(this);
			return mEnt;
		}

		internal VirtualModelRelationship AddRelationship(ModuleRelationship rel)
		{
			VirtualModelRelationship mRel = new VirtualModelRelationship(rel);
			relationships.Put(mRel, mRel);
			mRel.Attach(this);
			return mRel;
		}

		/// <summary>
		/// Copies the unfinalised entity and relationship sets of another model; objects are shared
		/// rather than copied, and the name lookup maps are not touched, so FinaliseModel must run
		/// afterwards.
		/// </summary>
		internal void AddAll(VirtualRulebaseModel fromModel)
		{
			Iterator it = fromModel.entities.KeySet().Iterator();
			while (it.HasNext())
			{
				VirtualModelEntity key = (VirtualModelEntity)it.Next();
				entities.Put(key, key);
			}
			Iterator it2 = fromModel.relationships.KeySet().Iterator();
			while (it2.HasNext())
			{
				VirtualModelRelationship rel = (VirtualModelRelationship)it2.Next();
				relationships.Put(rel, rel);
			}
		}

		/// <summary>
		/// Builds the name lookups. A second entry with an existing model name is merged into the
		/// first when it is an alias of it, otherwise loading fails. Entity finalisation runs
		/// before relationships, so relationship finalisation can see the settled entities.
		/// </summary>
		internal void FinaliseModel()
		{
			entsByVirtualId = new HashMap(entities.Size());
			entIdsByVirtualEnt = new HashMap(entities.Size());
			Iterator it = entities.KeySet().Iterator();
			while (it.HasNext())
			{
				VirtualModelEntity ament = (VirtualModelEntity)it.Next();
				// The model name may only be settled by finalisation, so this must run before the
				// name is used as a key.
				ament.FinaliseModel();
				if (entsByVirtualId.ContainsKey(ament.GetModelName()))
				{
					VirtualModelEntity merged = (VirtualModelEntity)entsByVirtualId.Get(ament.GetModelName());
					if (merged.IsAlias(ament))
					{
						// The merged entry stays out of the lookup maps; only the first entry seen
						// under a name is indexed.
						merged.Merge(ament);
					}
					else
					{
						throw new RulebaseLoadException(
							"Module '" + name + "' contains duplicate entities with name '" + ament.GetModelName() + "'.");
					}
				}
				else
				{
					entsByVirtualId.Put(ament.GetModelName(), ament);
					entIdsByVirtualEnt.Put(ament, ament.GetModelName());
				}
			}
			relsByVirtualId = new HashMap(relationships.Size());
			relIdsByVirtualRel = new HashMap(relationships.Size());
			Iterator it2 = relationships.KeySet().Iterator();
			while (it2.HasNext())
			{
				VirtualModelRelationship amrel = (VirtualModelRelationship)it2.Next();
				amrel.FinaliseModel();
				if (relsByVirtualId.ContainsKey(amrel.GetModelName()))
				{
					VirtualModelRelationship merged = (VirtualModelRelationship)relsByVirtualId.Get(amrel.GetModelName());
					if (merged.IsAlias(amrel))
					{
						merged.Merge(amrel);
					}
					else
					{
						throw new RulebaseLoadException(
							"Module '" + name + "' contains duplicate relationships with name '" + amrel.GetModelName() + "'.");
					}
				}
				else
				{
					relsByVirtualId.Put(amrel.GetModelName(), amrel);
					relIdsByVirtualRel.Put(amrel, amrel.GetModelName());
				}
			}
		}

		/// <summary>
		/// Swaps one entity for another while keeping its model name, keeping all three maps
		/// consistent. The name is read before the old key is removed; if oldEnt was never indexed,
		/// entId is null and null is stored under newEnt.
		/// </summary>
		internal void ReplaceRef(VirtualModelEntity oldEnt, VirtualModelEntity newEnt)
		{
			System.String entId = (System.String)entIdsByVirtualEnt.Get(oldEnt);
			entIdsByVirtualEnt.Remove(oldEnt);
			entIdsByVirtualEnt.Put(newEnt, entId);
			entsByVirtualId.Put(entId, newEnt);
			entities.Remove(oldEnt);
			entities.Put(newEnt, newEnt);
		}

		internal void ReplaceRef(VirtualModelRelationship oldRel, VirtualModelRelationship newRel)
		{
			System.String relId = (System.String)relIdsByVirtualRel.Get(oldRel);
			relIdsByVirtualRel.Remove(oldRel);
			relIdsByVirtualRel.Put(newRel, relId);
			relsByVirtualId.Put(relId, newRel);
			relationships.Remove(oldRel);
			relationships.Put(newRel, newRel);
		}
	}
}
