using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {
    /// <summary>
    /// Represents a data structure that holds relationships and entities used to aid DataScope expressions in
    /// lower level layers easily access the scope relavant to them. Also holds information (readOnly) about that tree
    /// structure. This is particularly used to construct sequences.
    /// Additional methods are held to manipulate the entity tree via moving nodes, and changing the current
    /// scope.
    /// </summary>
    /// <remarks>
    /// <p>Scopes are defined as</p>
    /// <p>&quot;
    /// <ul> 
    /// <li>DataScope({list of relationships}) - zero or more relationships specify a path from the instance to a second entity instance.*</li>
    /// <li>EntityScope(entityId) - specifies the closest ancestor that will serve as the data scope</li>
    /// <li>EntityScope(entityId, instId) - specifies that ancestor instance that will serve as the data scope</li>
    /// <li>GlobalScope(entityId, instId) - specifies an entity with which to search, with respect to the root entity, i.e. simulates AND TRAVERSAL</li>
    /// </ul>
    /// &quot;</p>
    /// </remarks>
    public sealed class EntityContext: Serializable {
        /// <summary>
        /// Denotes the top of the entity tree.
        /// </summary>
        private readonly EntityNode m_topNode;

        /// <summary>
        /// Keeps track of where the context is at during runtime.
        /// </summary>
        private EntityNode currentNode;

        /// <summary>
        /// Keeps track of Entities that were declared via <code>EntityScope</code> or <code>GlobalScope</code>. This is
        /// to speed up when searching up the tree.
        /// </summary>
        private Map scopeMap = new HashMap(1);

        /// <summary>
        /// This method is primarily used by {@link Session Session} and should not be
        /// invoked directly.
        /// </summary>
        /// <param name="entity">the top entity to which this object will be attached.</param>
        internal EntityContext(LocalEntity entity) {
            // This stuff is read only
            this.m_topNode = new EntityNode(this, entity, null);
            // Starts at the top, so the first AddNode creates a child of the top node.
            this.currentNode = this.m_topNode;
        }

        /// <summary>
        /// Gets the rulebase this context pertains to.
        /// </summary>
        /// <returns>The rulebase context pertains to.</returns>
        internal LocalRulebase GetRulebase() {
            return (LocalRulebase)m_topNode.GetEntity().GetRulebase();
        }

        /// <summary>
        /// Take note of a EntityNode that has a ScopeId.
        /// </summary>
        /// <param name="node">The node to note of.</param>
        internal void NoteScopeId(EntityNode node) {
            // Only nodes with a scope id are indexed; a later node with the same id replaces the
            // earlier one.
            if (node.GetEntityScopeId() != null)
                scopeMap.Put(node.GetEntityScopeId(), node);
        }


        internal EntityNode AddNode(LocalRelationship relationship) {
            // The new node becomes current, so successive AddNode calls build a chain downward
            // until PopCurrentNode moves back up.
            EntityNode child = new EntityNode(this, relationship, currentNode);
            currentNode = child;
            return currentNode;
        }

        internal EntityNode AddNode(LocalEntity entity) {
            EntityNode child = new EntityNode(this, entity, currentNode);
            currentNode = child;
            return currentNode;
        }

        /// <summary>
        /// Pop the root of the current tree.
        /// </summary>
        internal void PopCurrentNode() {
            lock (this) {
                // The top node has no parent, so popping there throws instead of leaving
                // currentNode null.
                if (currentNode.GetParent() == null)
                    throw new IllegalStateException("Cannot pop. At the top of the tree");
                currentNode = currentNode.GetParent();
            }
        }

        /// <summary>
        /// Find a node with a given ScopeId.
        /// </summary>
        /// <param name="scopeId">The scopeId to look up.</param>
        /// <returns>The node with the given ScopeId, or null if none such a node can be found.</returns>
        internal EntityNode FindNodeWithScopeId(string scopeId) {
            return (EntityNode)scopeMap.Get(scopeId);
        }

        /// <summary>
        /// Gets the current node, i.e. the one that was most recently added or set.
        /// </summary>
        /// <returns>The current node.</returns>
        /// <seealso cref="EntityNode"/>
        internal EntityNode GetCurrentNode() {
            return currentNode;
        }

        /// <summary>
        /// Return the entity of the current node.
        /// </summary>
        /// <returns>The entity of the current node.</returns>
        internal LocalEntity CurrentEntity() {
            return GetCurrentNode().GetEntity();
        }

        /// <summary>
        /// Set the scopeId on the current node.
        /// </summary>
        /// <param name="scopeId">The scopeId to set</param>
        internal void SetCurrentScopeId(string scopeId) {
            currentNode.SetEntityScopeId(scopeId);
        }

        /// <summary>
        /// Gets the top node of this entity context.
        /// </summary>
        /// <returns>The top node of this entity context.</returns>
        internal EntityNode GetTopNode() {
            return m_topNode;
        }

        /// <summary>
        /// Sets the current node.
        /// </summary>
        /// <param name="node">This node must already exist as a part of the tree.</param>
        internal void SetCurrentNode(EntityNode node) {
            // Only nodes created for this context are accepted, which keeps currentNode inside
            // this tree.
            if (node.GetContext() == this)
                currentNode = node;
            else
                throw new IllegalArgumentException("Node is not conatained in this EntityTree");
        }
    }
}
