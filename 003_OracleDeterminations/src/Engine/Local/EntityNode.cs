/*
 * Builds chains of entities during relevance determination. Each node holds its entity, the
 * relationship it was reached through (if any) and its parent. Nodes share one EntityContext,
 * which is told whenever a node's scope id is set. FindNodeWithEntity walks the parent links
 * upward to find where an entity already appears in the chain.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;


namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Extension of relevant entity, used for keeping track of parents
    /// during relevance determination phase.
    /// </summary>
    sealed class EntityNode : Serializable
    {
        /// <summary>
        /// Shared by every node built with the same context; SetEntityScopeId reports into it.
        /// </summary>
        private readonly EntityContext m_Context;

        /// <summary>
        /// Null only for a top node, which is what IsTop tests.
        /// </summary>
        private EntityNode m_Parent;

        /// <summary>
        /// Unset until SetEntityScopeId is called, so GetEntityScopeId returns null before that.
        /// </summary>
        private string m_EntityScopeId;
        private readonly LocalRelationship m_Relationship;
        private readonly LocalEntity m_Entity;
        private List children = new ArrayList(1);

        /// <summary>
        /// Starts a node directly from an entity, so GetRelationship returns null for it; passing a
        /// null parent makes it a top node.
        /// </summary>
        internal EntityNode(EntityContext context, LocalEntity entity, EntityNode parent)
        {
            if (context == null)
                throw new IllegalArgumentException("tree cannot be null");
            if (entity == null)
                throw new IllegalArgumentException("relationship cannot be null");

            m_Parent = parent;
            m_Relationship = null;
            m_Entity = entity;
            m_Context = context;
        }

        /// <summary>
        /// The node's entity is the relationship's target, cast to LocalEntity, so a target of any
        /// other entity type fails here with a cast exception.
        /// </summary>
        internal EntityNode(EntityContext context, LocalRelationship relationship, EntityNode parent)
        {
            if (context == null)
                throw new IllegalArgumentException("tree cannot be null");
            if (relationship == null)
                throw new IllegalArgumentException("relationship cannot be null");

            m_Relationship = relationship;
            m_Entity = (LocalEntity)relationship.GetTargetEntity();
            m_Context = context;
            m_Parent = parent;
        }

        internal string GetEntityScopeId()
        {
            return m_EntityScopeId;
        }

        /// <summary>
        /// The id is stored before the context is notified, so the context can read the new value
        /// back from this node.
        /// </summary>
        internal void SetEntityScopeId(string entityScopeId)
        {
            m_EntityScopeId = entityScopeId;
            m_Context.NoteScopeId(this);
        }

        internal EntityContext GetContext() 
        {
            return m_Context;
        }

        internal bool IsTop()
        {
            return (m_Parent == null);
        }

        internal LocalEntity GetEntity()
        {
            return m_Entity;
        }

        internal EntityNode GetParent()
        {
            return m_Parent;
        }

        internal LocalRelationship GetRelationship()
        {
            return m_Relationship;
        }

        /// <summary>
        /// Checks this node first, then each ancestor in turn, and returns the nearest node whose
        /// entity equals the argument, or null once the top is passed. Example: for a chain A, then
        /// B, then C, calling it on C with A returns the top node, and calling it with an entity D
        /// returns null. The recursion goes one level deeper for each ancestor.
        /// </summary>
        public EntityNode FindNodeWithEntity(LocalEntity entity)
        {
            if (entity.Equals(m_Entity))
            {
                return this;
            }
            else if (IsTop())
            {
                return null;
            }
            else
            {
                return GetParent().FindNodeWithEntity(entity);
            }
        }
    }
}
