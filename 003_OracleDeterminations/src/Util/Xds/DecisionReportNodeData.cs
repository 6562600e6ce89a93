/*
 * Holds one node of a decision report tree. A node records the entity instance it belongs to,
 * whether it stands for an attribute or a relationship, that item's name, its relevance start and
 * end dates, and its child nodes. The node type decides which name-based lookups answer; the
 * others return null. Children are added through AddChild and read through a read-only wrapper.
 * The properties at the end forward to the matching Get methods.
 */
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Util.Xds
{
	public sealed class DecisionReportNodeData : Serializable
	{
		private readonly EntityInstanceData      m_EntityInstance;
		private readonly DecisionReportNodeType  m_NodeType;
		/// <summary>
		/// Read as an attribute name or as a relationship name, depending on m_NodeType.
		/// </summary>
		private readonly string                  m_NodeItemName;
		private readonly ChangePointDate         m_StartRelevance;
		private readonly ChangePointDate         m_EndRelevance;
		private readonly List                   m_ChildNodes;

		public DecisionReportNodeData(EntityInstanceData  entityInstance,
			DecisionReportNodeType  nodeType,
			string                  nodeItemName,
            ChangePointDate         startRelevance,
            ChangePointDate         endRelevance)
		{
			// Only the name and the type are required; the entity instance and both relevance
			// dates are stored as given, including null.
			if (nodeItemName == null)
				throw new IllegalArgumentException("Name of node in decision report cannot be null");

			if (nodeType == null)
				throw new IllegalArgumentException("Type of node in decision report cannot be null");

			this.m_EntityInstance = entityInstance;
			this.m_NodeType       = nodeType;
			this.m_NodeItemName   = nodeItemName;
			this.m_StartRelevance = startRelevance;
			this.m_EndRelevance   = endRelevance;
			// Starts with room for five children; AddChild can grow the list beyond that.
			this.m_ChildNodes     = new ArrayList(5);
		}

        public ChangePointDate GetRelevanceEndDate()
        {
            return m_EndRelevance; 
        }

        public ChangePointDate GetRelevanceStartDate()
        {
            return m_StartRelevance;
        }

		public EntityInstanceData GetEntityInstance()
		{
			return m_EntityInstance;
		}

		/// <summary>
		/// Looked up by item name from the entity instance on each call rather than stored. It
		/// returns null for any node type other than RBAttr.
		/// </summary>
		public AttributeInstanceData GetAttributeInstance()
		{
			if(m_NodeType != DecisionReportNodeType.RBAttr)
				return null;

			return m_EntityInstance.GetAttributeInstance(m_NodeItemName);
		}

		public string GetAttributeName()
		{
			// The same type test as GetAttributeInstance, so a Relationship node returns null here
			// and its name only from GetRelationshipName.
			return ((m_NodeType != DecisionReportNodeType.RBAttr) ? null : m_NodeItemName);
		}

		public string GetRelationshipName()
		{
			return ((m_NodeType != DecisionReportNodeType.Relationship) ? null : m_NodeItemName);
		}

		public RelationshipInstanceData GetRelationshipInstance()
		{
			if (m_NodeType != DecisionReportNodeType.Relationship)
				return null;

			return m_EntityInstance.GetRelationshipInstance(m_NodeItemName);
		}

		public DecisionReportNodeType GetNodeType()
		{
			return m_NodeType;
		}

        /// <summary>
        /// Returns an UNMODIFIABLE list of child node data.
        /// </summary>
		public List GetChildren()
		{
			// Callers get a read-only wrapper, so new children must be added through AddChild.
			return Collections.UnmodifiableList(m_ChildNodes);
		}

        /// <summary>
        /// Appends without checking for null or duplicates.
        /// </summary>
        public void AddChild(DecisionReportNodeData childNodeData)
        {
            m_ChildNodes.Add(childNodeData);
        }

        /// <summary>
        /// This and the properties below each call their Get method, so they carry the same null
        /// rules for the node type.
        /// </summary>
        public ChangePointDate RelevanceEndDate
        {
            get { return GetRelevanceEndDate(); }
        }

        public ChangePointDate RelevanceStartDate
        {
            get { return GetRelevanceStartDate(); }
        }

        public EntityInstanceData EntityInstance
        {
            get { return GetEntityInstance(); }
        }

        public AttributeInstanceData AttributeInstance
        {
            get { return GetAttributeInstance(); }
        }

        public string AttributeName
        {
            get { return GetAttributeName(); }
        }

        public string RelationshipName
        {
            get { return GetRelationshipName(); }
        }

        public RelationshipInstanceData RelationshipInstance
		{
            get { return GetRelationshipInstance(); }
		}

        public DecisionReportNodeType NodeType
        {
            get { return GetNodeType(); }
        }

        public List Children
        {
            get { return GetChildren(); }
        }
    }
}
