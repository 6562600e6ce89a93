using System;
using Set = Oracle.Determinations.Masquerade.Util.Set;
using List = Oracle.Determinations.Masquerade.Util.List;
using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;
using Collections = Oracle.Determinations.Masquerade.Util.Collections;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;

namespace Oracle.Determinations.Engine.Local
{
	
    /// <summary>  The base class for rules.  All rules proves something, and are based off its observations, 
    /// evaluations or assumptions of a set of given facts.  All rules must override the Think method defined 
    /// by this class.  </summary>
	public abstract class AbstractRule : Serializable
	{
        protected internal readonly LocalEntity m_Entity;

        private int m_ID;

        /// <summary> If we happen to be declaring this rule from an external module then this variable will be set to the UniqueName of the module.
        /// This is done so that when we are performing analytics, we can determine where the rule comes from. </summary> 
        private string m_ModuleID;

        public abstract Masquerade.Util.List GetProvedObjects();

        protected internal abstract void Think(LocalEntityInstance instance);

        /// <summary> </summary>
        /// <param name="instance">
        /// </param>
        /// <param name="reporter">
        /// </param>
        /// <param name="ruleRelevance"></param>
        public abstract void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter, Eval.Relevance ruleRelevance);

        /// <summary> </summary>
        /// <param name="visitor">
        /// </param>
        /// <param name="arg">
        /// </param>
        public abstract void VisitExpressions(Eval.ExpressionVisitor visitor, System.Object arg);

        /// <summary> Constructs an empty rule</summary>
        /// <param name="entity">
        /// </param>
        protected internal AbstractRule(LocalEntity entity)
		{
			m_Entity = entity;
			// -1 means no ID assigned yet.
			m_ID = - 1;
		}
		
		public virtual Set GetDependentObjects()
		{
			RuleDependencyFinder finder = new RuleDependencyFinder();
			VisitExpressions(finder, null);
			// Read-only view so callers cannot change the dependency set.
			return Collections.UnmodifiableSet(finder.GetUsedObjects());
		}

        protected internal virtual LocalEntity GetEntity()
        {
            return m_Entity;
        }

        protected internal virtual int GetID()
        {
            return m_ID;
        }

        protected internal virtual void SetID(int ID)
        {
            m_ID = ID;
        }
		
		/// <summary> Returns the unique name of the module the rule was declared in, if any.
		/// </summary>        
		public virtual System.String GetModuleID()
		{
			return m_ModuleID;
		}

        protected internal virtual void SetModuleID(string ID)
        {
            m_ModuleID = ID;
        }

        /// <summary> Indicates whether or not the rule is considered <see cref="Priority.HEURISTIC">
        /// </see> </summary>
        /// <returns> true, if is heuristic rule </returns>
        public virtual bool IsHeuristicRule()
		{
			return false;
		}

        public virtual void Think(LocalSession session, List instances)
		{
			int sz = instances.Size();
			int ID = GetID();
			for (int i = 0; i < sz; i++)
			{
				LocalEntityInstance instance = (LocalEntityInstance) instances.Get(i);
				// Only dirty instances are re-evaluated, and the flag is cleared before Think so a
				// change made during Think can mark it dirty again.
				if (instance.IsDirty(ID))
				{
					instance.ClearDirty(ID);
					Think(instance);
				}
			}
		}

		/// <summary> </summary>
		/// <param name="instance">
		/// </param>
		/// <param name="relationship">
		/// </param>
		/// <param name="reporter">
		/// </param>
		/// <param name="ruleRelevance"></param>
		public virtual void BackwardChainRelationship(LocalEntityInstance instance, LocalRelationship relationship, BackwardChainReporter reporter, Eval.Relevance ruleRelevance)
		{
			throw new Masquerade.Lang.IllegalStateException("This rule does not prove any relationship");
		}

        /// <summary> Dirty all instances.
        /// </summary>
        protected internal virtual void DirtyAllInstances(LocalSession session)
        {
            // Marks every instance of this rule's entity dirty at once.
            List instances = session.GetEntityInstances(GetEntity().GetName());
            Iterator it = instances.Iterator();

            while(it.HasNext())
            {
                LocalEntityInstance instance = (LocalEntityInstance)it.Next();
                instance.MarkDirtyImmediate(this);                
            }
            
        }
    }
}
