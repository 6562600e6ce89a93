using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Modules
{
	/// <summary>
	/// VirtualModelAttribute represents an attribute that belongs to a virtual
	/// rulebase model. It is a generalised form of several contributing
	/// ModuleAttributes.
	/// </summary>
	internal sealed class VirtualModelAttribute
	{
		private readonly List contribModuleAttrs = new ArrayList();
		private readonly VirtualModelEntity ent;
		
		// An important note here is that the master attribute needs to be ignored during
		// loading to ensure that we are not 'overriding' the original attribute.
		
		private ModuleAttribute master;
		
		private ModuleAttribute lowestRank;
		
		private string name;
		
		
		internal VirtualModelAttribute(VirtualModelEntity ent, ModuleAttribute attr)
		{
			// Runs before ent is assigned, so AddContributingAttr must not use ent.
			AddContributingAttr(attr);
			this.ent = ent;
		}
		
		public string GetModelName()
		{
			return name;
		}
		
		public ModuleAttribute GetMaster()
		{
			return master;
		}
		
		public VirtualModelEntity GetEntity()
		{
			return ent;
		}
		
		public List GetContributingModuleAttributes()
		{
			return contribModuleAttrs;
		}
		
		// Only call this method from within our Manager.
		internal void AddContributingAttr(ModuleAttribute moduleAttr)
		{
			contribModuleAttrs.Add(moduleAttr);
			moduleAttr.SetModelAttribute(this);
			
			if (!moduleAttr.IsImported())
			{
				if (master == null)
				{
					master = moduleAttr;
				}
				else
				{
					ModuleAttribute otherMaster = master;
					if (moduleAttr.GetModule().GetRank() < master.GetModule().GetRank())
					{
						master = moduleAttr;
					}
					
					// Unlike the entity version, this logs every conflict between non-imported
					// attributes, and names the winning master's attribute.
					EngineLoggingManager.INSTANCE.LogConflictingModuleAttributes(moduleAttr.GetModule().GetName(), otherMaster.GetModule().GetName(), master.GetName(), master.GetModule().GetName());
				}
			}
			
			// the lowest rank module attribute is the base from which the name is generated.
			
			if (lowestRank == null || moduleAttr.GetModule().GetRank() < lowestRank.GetModule().GetRank() || (moduleAttr.GetModule().GetRank() == lowestRank.GetModule().GetRank() && (!lowestRank.IsExported() && moduleAttr.IsExported())))
			{
				lowestRank = moduleAttr;
				
			}
		}
		
		internal void FinaliseModel()
		{
			// Global status is not checked here: only root or exported attributes keep the bare
			// name.
			if (lowestRank.GetModule().IsRoot() || lowestRank.IsExported())
			{
				name = lowestRank.GetName();
			}
			else
			{
				name = lowestRank.GetModule().GetScopeId() + "." + lowestRank.GetName();
			}
		}
		
		internal void Merge(VirtualModelAttribute attrToMerge)
		{
			for (int i = 0; i < attrToMerge.contribModuleAttrs.Size(); i++)
			{
				AddContributingAttr((ModuleAttribute)attrToMerge.contribModuleAttrs.Get(i));
			}
		}
		
		internal bool IsAlias(VirtualModelAttribute vAttr2)
		{
			ModuleAttribute otherMaster = vAttr2.GetMaster();
			// Attributes alias when the names of their masters match; entities must also have
			// matching text.
			return master.GetName().Equals(otherMaster.GetName());
		}
	}
}
