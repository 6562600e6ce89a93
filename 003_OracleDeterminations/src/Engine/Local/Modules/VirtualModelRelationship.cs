using System;

using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Modules
{
	/// <summary> A VirtualModelRelationship represents an unqualified relationship 
	/// in the Virtual Model.
	/// 
	/// </summary>
	sealed class VirtualModelRelationship
	{
		private ModuleRelationship master;
		private ModuleRelationship lowestRank;
		private readonly List contribModuleRels = new ArrayList();
		
		private readonly HashMap models = new HashMap();
		
		private string name;
		private string reverseName;
		private VirtualModelEntity source;
		private VirtualModelEntity target;
		
		internal VirtualModelRelationship(ModuleRelationship ent)
		{
			AddContributingRel(ent);
		}
		
		/// <summary> Gets the virtual model name.  If the lowest ranked model relationship is
		/// not the root module, it will have the scopeId prepended 
		/// as is appended to the name of virtual relationships of non-root modules.  
		/// 
		/// </summary>
		public string GetModelName()
		{
			return name;
		}
		/// <summary> Gets the virtual model reverse name. 
		/// 
		/// </summary>
		public string GetModelReverseName()
		{
			return reverseName;
		}
		
		
		/// <summary> Gets the master relationship.  The master is the lowest ranked non-imported 
		/// module relationship that contributes to this VirtualModelRelationship.
		/// 
		/// </summary>
		public ModuleRelationship GetMaster()
		{
			return master;
		}
		
		/// <summary> Gets all contributing module relationships.  ModuleRelationships may or may not lie
		/// within the scope of the VMDeclSpace.
		/// 
		/// </summary>
		public List GetContributingModuleRelationships()
		{
			return contribModuleRels;
		}
		
		/// <summary> Gets the source VirtualModelEntity.
		/// 
		/// </summary>
		public VirtualModelEntity GetModelSource()
		{
			return source;
		}
		
		/// <summary> Gets the target VirtualModelEntity.
		/// 
		/// </summary>
		public VirtualModelEntity GetModelTarget()
		{
			return target;
		}
		
		/// <summary>
		/// Every contributing relationship is linked back to this object, including imported ones,
		/// but imported ones never become master or lowestRank.
		/// </summary>
		internal void AddContributingRel(ModuleRelationship moduleRel)
		{
			contribModuleRels.Add(moduleRel);
			// establish the link between the module relationship and this model relationship
			moduleRel.SetModelRelationship(this);
			
			// imported relationships are never master relationships, or contribute
			// to the relevancy modules that match the core attribute
			if (!moduleRel.IsImported())
			{
				if (master == null)
				{
					master = moduleRel;
				}
				else
				{
					ModuleRelationship oldMaster = master;
					// The lower rank wins the master role; on a tie the earlier one stays. The
					// conflict is logged either way.
					if (moduleRel.GetModule().GetRank() < master.GetModule().GetRank())
					{
						master = moduleRel;
					}
					EngineLoggingManager.INSTANCE.LogConflictingModuleRelationships(moduleRel.GetModule().GetName(), oldMaster.GetModule().GetName(), master.GetName(), master.GetModule().GetName());
				}
				// Lowest rank names the relationship; on equal rank an exported relationship
				// replaces one that is not exported.
				if (lowestRank == null || moduleRel.GetModule().GetRank() < lowestRank.GetModule().GetRank() || (moduleRel.GetModule().GetRank() == lowestRank.GetModule().GetRank() && !lowestRank.IsExported() && moduleRel.IsExported()))
				{
					lowestRank = moduleRel;
				}
			}
		}
		
		/// <summary>
		/// Only run once at least one non-imported relationship has been added, since lowestRank
		/// and master are dereferenced without checks.
		/// </summary>
		internal void  FinaliseModel()
		{
			// if it is the root module or an exported relationship, don't change the name
			if (lowestRank.GetModule().IsRoot() || lowestRank.IsExported())
			{
				name = lowestRank.GetName();
				reverseName = lowestRank.GetReverseName();
			}
			// otherwise append the scopeId to make it uniquely accessible.
			else
			{
				// For example, scope id "s" and name "r" give "s.r", so names from non-root
				// modules stay distinct.
				name = lowestRank.GetModule().GetScopeId() + "." + lowestRank.GetName();
				reverseName = lowestRank.GetModule().GetScopeId() + "." + lowestRank.GetReverseName();
			}
			source = master.GetSource().GetModelEntity();
			target = master.GetTarget().GetModelEntity();
		}
		
		internal void  Attach(VirtualRulebaseModel model)
		{
			models.Put(model.GetName(), model);
		}
		
		/// <summary> This method absorbs the relToMerge relationship into itself.
		/// The argument is then usually garbage collected.
		/// </summary>
		/// <param name="relToMerge">the relationship to merge
		/// </param>
		internal void  Merge(VirtualModelRelationship relToMerge)
		{
			// Re-adding through AddContributingRel re-links each module relationship to this
			// object and re-runs master selection.
			for (int i = 0; i < relToMerge.contribModuleRels.Size(); i++)
			{
				AddContributingRel((ModuleRelationship) relToMerge.contribModuleRels.Get(i));
			}
			
			Iterator it = relToMerge.models.Values().Iterator();
			while (it.HasNext())
			{
				VirtualRulebaseModel vrbm = (VirtualRulebaseModel) it.Next();
				Attach(vrbm);
				// Every model holding the merged relationship is pointed at this one, so the
				// merged object is no longer referenced from them.
				vrbm.ReplaceRef(relToMerge, this);
			}
		}
		
		internal bool IsAlias(VirtualModelRelationship vRel2)
		{
			ModuleRelationship vRel2Master = vRel2.GetMaster();
			// Two relationships are aliases when their masters match on name, reverse name and
			// type; both masters must be set.
			return master.GetName().Equals(vRel2Master.GetName()) && master.GetReverseName().Equals(vRel2Master.GetReverseName()) && master.GetRelationshipType().Equals(vRel2Master.GetRelationshipType());
		}
	}
}
