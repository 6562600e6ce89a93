/*
 * Unifies several module entities into one model entity. Each AddContributingEnt call records a
 * contributor and chooses the master from the non-imported contributors, preferring the lowest
 * module rank. It also tracks the lowest-ranked contributor, preferring an exported one when ranks
 * are equal, and that contributor's name becomes the model name. FinaliseModel builds that name
 * and finalises every attribute added through AddAttribute, indexing the attributes by model name
 * in both directions. GetAttribute and GetAttributes read those maps, so FinaliseModel must run
 * first. Merge folds another entity's contributors, attached models and attributes into this one,
 * then runs FinaliseModel again.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using Oracle.Determinations.Engine.Exceptions;

namespace Oracle.Determinations.Engine.Local.Modules
{
	/// <summary>
	/// A Virtual Model Entity represents an entity belonging to the virtual
	/// rulebase model... rulebases after their respective module entities have
	/// been unified into a single entity.
	/// </summary>
	internal sealed class VirtualModelEntity
	{
		private readonly List contribModuleEnts = new ArrayList();
		/// <summary>
		/// Used as a set, with each attribute mapped to itself. VirtualModelAttribute does not
		/// override Equals, so entries are keyed by object identity.
		/// </summary>
		private readonly Map attrs = new HashMap();
		/// <summary>
		/// Models attached through Attach, keyed by name. A later model with the same name replaces
		/// the earlier one.
		/// </summary>
		private readonly Map modelsByName = new HashMap();
		
		private ModuleEntity lowestRank;
		private ModuleEntity master;
		/// <summary>
		/// Null until FinaliseModel runs, and rebuilt each time it does.
		/// </summary>
		private Map attrsById;
		private Map idsByAttr;
		private string name;
		
		internal VirtualModelEntity(ModuleEntity ent)
		{
			AddContributingEnt(ent);
		}
		
		public string GetModelName()
		{
			return name;
		}
		
		public ModuleEntity GetMaster()
		{
			return master;
		}
		
		internal VirtualModelAttribute AddAttribute(ModuleAttribute attr)
		{
			VirtualModelAttribute vAttr = new VirtualModelAttribute(this, attr);
			attrs.Put(vAttr, vAttr);
			return vAttr;
		}
		
		public List GetContributingModuleEntities()
		{
			return contribModuleEnts;
		}
		
		public VirtualModelAttribute GetAttribute(string attrId)
		{
			return (VirtualModelAttribute)attrsById.Get(attrId);
		}
		
		public Collection GetAttributes()
		{
			return idsByAttr.KeySet();
		}
		
		// Only call this method from within our Manager.
		internal void AddContributingEnt(ModuleEntity moduleEnt)
		{
			contribModuleEnts.Add(moduleEnt);
			moduleEnt.SetModelEntity(this);
			
			// Imported entities never become master. The first non-imported contributor becomes
			// master unconditionally.
			if (!moduleEnt.IsImported())
			{
				if (master == null)
				{
					master = moduleEnt;
				}
				else
				{
					ModuleEntity otherMaster = master;
					// The lower rank number wins, and on a tie the earlier master stays. For
					// example, if the master comes from a rank 2 module and the new entity from
					// rank 1, the new entity becomes master.
					if (moduleEnt.GetModule().GetRank() < master.GetModule().GetRank())
					{
						master = moduleEnt;
					}
					// A clash between non-imported contributors is logged unless the newly added
					// entity is global. The log names the master's module as the one that
					// prevailed.
					if (!moduleEnt.IsGlobal())
					{
						EngineLoggingManager.INSTANCE.LogConflictingModuleEntities(moduleEnt.GetModule().GetName(), otherMaster.GetModule().GetName(), moduleEnt.GetName(), master.GetModule().GetName());
					}
				}
			}
			
			// the lowest rank module entity is the base from which the name is generated.
			
			if (lowestRank == null || moduleEnt.GetModule().GetRank() < lowestRank.GetModule().GetRank() || (moduleEnt.GetModule().GetRank() == lowestRank.GetModule().GetRank() && (!lowestRank.IsExported() && moduleEnt.IsExported())))
			{
				// Reached when there is no lowest-rank contributor yet, when the new module ranks
				// lower, or when the ranks tie and only the new entity is exported.
				lowestRank = moduleEnt;
			}
		}
		
		internal void FinaliseModel()
		{
			// Root, exported and global entities keep their bare name. Any other entity is
			// prefixed with its module's scope id, so scope S and name N give "S.N".
			if (lowestRank.GetModule().IsRoot() || lowestRank.IsExported() || lowestRank.IsGlobal())
			{
				name = lowestRank.GetName();
			}
			else
			{
				name = lowestRank.GetModule().GetScopeId() + "." + lowestRank.GetName();
			}
			
			// finalise attributes
			// and create our own attrIds
			
			attrsById = new HashMap(attrs.Size());
			idsByAttr = new HashMap(attrs.Size());
			
			// Each attribute is finalised before lookup so that its model name exists. If the name
			// is already taken and the two attributes are aliases, meaning their masters share a
			// name, this attribute is merged into the existing holder. Otherwise loading stops
			// with RulebaseLoadException.
			Iterator attrIt = attrs.KeySet().Iterator();
			while (attrIt.HasNext())
			{
				VirtualModelAttribute vAttr = (VirtualModelAttribute)attrIt.Next();
				vAttr.FinaliseModel();
				
				if (attrsById.ContainsKey(vAttr.GetModelName()))
				{
					VirtualModelAttribute otherVAttr = (VirtualModelAttribute)attrsById.Get(vAttr.GetModelName());
					if (otherVAttr.IsAlias(vAttr))
					{
						otherVAttr.Merge(vAttr);
					}
					else
					{
						throw new RulebaseLoadException("Found multiple different attributes with the same id: " + vAttr.GetModelName());
					}
				}
				else
				{
					attrsById.Put(vAttr.GetModelName(), vAttr);
					// Only the first holder of each name enters idsByAttr, so merged aliases do
					// not appear in GetAttributes.
					idsByAttr.Put(vAttr, vAttr.GetModelName());
				}
			}
		}
		
		
		internal void Attach(VirtualRulebaseModel model)
		{
			modelsByName.Put(model.GetName(), model);
		}
		
		internal Collection GetModels()
		{
			return modelsByName.Values();
		}
		
		internal bool IsAlias(VirtualModelEntity vEnt2)
		{
			ModuleEntity otherMaster = vEnt2.GetMaster();
			// Two entities count as aliases only when their masters match on both name and text.
			return (master.GetName().Equals(otherMaster.GetName()) && master.GetText().Equals(otherMaster.GetText()));
		}
		
		internal void Merge(VirtualModelEntity entToMerge)
		{
			for (int i = 0; i < entToMerge.contribModuleEnts.Size(); i++)
			{
				AddContributingEnt((ModuleEntity)entToMerge.contribModuleEnts.Get(i));
			}
			
			Iterator it = entToMerge.modelsByName.Values().Iterator();
			while (it.HasNext())
			{
				VirtualRulebaseModel vrm = (VirtualRulebaseModel)it.Next();
				// Each model is repointed from the merged entity to this one before it is recorded
				// here.
				vrm.ReplaceRef(entToMerge, this);
				modelsByName.Put(vrm.GetName(), vrm);
			}
			
			Iterator attrIt = entToMerge.attrs.KeySet().Iterator();
			while (attrIt.HasNext())
			{
				VirtualModelAttribute vAttr = (VirtualModelAttribute)attrIt.Next();
				attrs.Put(vAttr, vAttr);
			}
			
			// Running this again recomputes the name from the possibly new lowest-rank contributor
			// and re-indexes the combined attributes into fresh maps.
			FinaliseModel();
		}
	}
}
