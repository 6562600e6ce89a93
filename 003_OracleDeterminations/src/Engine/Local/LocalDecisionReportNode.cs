/*
 * Holds one node of a decision report tree. A node is an attribute node, a relationship node or a
 * bare entity-instance node, always for one entity instance, and it carries its time relevance,
 * child nodes, contributing attributes and a reference count. Each constructor registers the node
 * with its DecisionReportNodeSet, which returns the node's id, so the set holds the node before
 * its remaining fields are filled in. The public getters give read-only access. The internal
 * AddChild, AddContributingAttributes, AddReference and RemoveReference calls build the tree and
 * count how many parents hold the node.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local
{
    public sealed class LocalDecisionReportNode : Serializable, DecisionReportNode {
        /// <summary>
        /// Null for entity-instance and relationship nodes; the question and text getters test this
        /// field to tell the node kinds apart.
        /// </summary>
        private LocalAttribute m_Attribute;
        /// <summary>
        /// Set by every constructor; the text getters substitute this instance's values into the
        /// attribute or relationship text.
        /// </summary>
        private LocalEntityInstance m_EntityInstance;
        /// <summary> A list of child nodes.</summary>
        private List m_Children;
        /// <summary> A list of attributes that contribute to the result.</summary>
        private List m_ContributingAttributes;
        /// <summary> The relationship for a relationship node.</summary>
        private LocalRelationship m_Relationship;
        /// <summary> The time relevance for this node.</summary>
        private Relevance m_Relevance;
        /// <summary> The number of times this node has been referenced.</summary>
        private int m_References;
        /// <summary> The ID of this node.</summary>
        private readonly int m_NodeId;
        /// <summary> The set that this node belongs to.</summary>
        private readonly DecisionReportNodeSet m_NodeSet;
    
        /// <summary>
        /// Entity-instance node: it has no attribute and no relationship, and it is relevant at all
        /// times.
        /// </summary>
        internal LocalDecisionReportNode(DecisionReportNodeSet nodeSet, LocalEntityInstance instance) {
            m_NodeSet = nodeSet;
            m_NodeId = nodeSet.AddEntry(this);
            m_Attribute = null;
            m_EntityInstance = instance;
            m_Relevance = Relevance.ALWAYS;
        }
    
        /// <summary>
        /// Attribute node. The caller supplies the relevance, and its start date is what AddChild
        /// uses to decide whether one child replaces another.
        /// </summary>
        internal LocalDecisionReportNode(DecisionReportNodeSet nodeSet, LocalAttribute attr, LocalEntityInstance instance, Relevance relevance) {
            m_NodeSet = nodeSet;
            m_NodeId = nodeSet.AddEntry(this);
            m_Attribute = attr;
            m_EntityInstance = instance;
            m_Relevance = relevance;
        }
    
        /// <summary>
        /// Relationship node; the cast throws if rel is not a LocalRelationship.
        /// </summary>
        internal LocalDecisionReportNode(DecisionReportNodeSet nodeSet, Relationship rel, LocalEntityInstance instance) {
            m_NodeSet = nodeSet;
            m_NodeId = nodeSet.AddEntry(this);
            m_EntityInstance = instance;
            m_Relationship = (LocalRelationship)rel;
            m_Relevance = Relevance.ALWAYS;
        }
    
        #region DecisionReportNode implementation
                
        public int GetNodeId() {
            return m_NodeId;
        }
        
        /// <summary>
        /// A node stays a leaf until its first AddChild, because the list is created lazily and
        /// AddChild never leaves it empty.
        /// </summary>
        public bool IsLeaf() {
            return m_Children == null;
        }
    
        public List GetChildren() {
            // Returns a read-only view, so callers cannot change the tree; a node with no children
            // returns the shared empty list.
            return m_Children == null ? (List)Collections.EMPTY_LIST : Collections.UnmodifiableList(m_Children);
        }
    
        public RBAttr GetAttribute() {
            return m_Attribute;
        }
    
        public EntityInstance GetEntityInstance() {
            return m_EntityInstance;
        }
    
        public Relationship GetRelationship() {
            return m_Relationship;
        }
        
        public ChangePointDate GetStartRelevance() {
            return m_Relevance.GetStartDate();
        }
        
        public ChangePointDate GetEndRelevance() {
            return m_Relevance.GetEndDate();
        }
    
        /// <summary>
        /// Builds a new LocalQuestion on every call: about the attribute for attribute nodes, about
        /// the relationship for relationship nodes, and null for entity-instance nodes.
        /// </summary>
        public Question GetQuestion() {
            if (m_Attribute == null) {
                if (m_Relationship == null) {
                    return null;
                }
                else {
                    return new LocalQuestion(m_EntityInstance, m_Relationship);
                }
            }
            else {
                return new LocalQuestion(m_Attribute, m_EntityInstance);
            }
        }
    
        public string GetAttributeText() {
            if (m_Attribute != null) {
                return m_Attribute.GetSubstitutedText(m_EntityInstance, SentenceForm.CURRENT);
            }
            else {
                return null;
            }
        }
    
        public string GetRelationshipText() {
            if (m_Relationship != null) {
                return m_Relationship.GetSubstitutedText(m_EntityInstance);
            }
            else {
                return null;
            }        
        }
        
        public List GetContributingAttributes() {
            return m_ContributingAttributes == null ? (List)Collections.EMPTY_LIST : Collections.UnmodifiableList(m_ContributingAttributes);
        }
        
        public int GetReferenceCount() {
            return m_References;
        }
        
        /// <summary>
        /// Gives the same text as GetAttributeText for attribute nodes, but falls back to the
        /// relationship text, so it is null only for entity-instance nodes.
        /// </summary>
        public string GetCurrentText() {
            if (m_Attribute != null) {
                return m_Attribute.GetSubstitutedText(m_EntityInstance, SentenceForm.CURRENT);
            }
            else if (m_Relationship != null) {
                return m_Relationship.GetSubstitutedText(m_EntityInstance);
            }
            else {
                return null;
            }
        }
        
        #endregion
    
        internal void AddReference() {
            ++m_References;
        }
    
        /// <summary>
        /// Throws once the count goes below zero, so each call must follow a matching AddReference.
        /// </summary>
        internal void RemoveReference() {
            --m_References;
            if (m_References < 0) {
                throw new IllegalStateException("unable to decrement reference count below 0");
            }
        }
        
        /// <summary> Adds a child node. The child is not added if an equivalent
        /// node already exists in this node's set of children.</summary>
        /// <param name="node">the node to add to this node's children.</param>
        /// <returns> true of the node was added; false if an equivalent node was already
        /// present.</returns>
        internal bool AddChild(LocalDecisionReportNode node) {
            // The first child creates the list and is added without any duplicate check.
            if (m_Children == null) {
                m_Children = new ArrayList();
                m_Children.Add(node);
                return true;
            }
            // Attribute children count as equivalent when they hold the same attribute object and
            // the same entity instance object; an entry with a null start relevance is the weaker
            // one.
            if (node.GetAttribute() != null) {
                // A new child with no start date is dropped when any existing child already covers
                // the same attribute and instance, whatever that child's relevance.
                if (node.GetStartRelevance() == null) {
                    for (int i = 0; i < m_Children.Size(); ++i) {
                        LocalDecisionReportNode child = (LocalDecisionReportNode)m_Children.Get(i);
                        if (child.GetAttribute() == node.GetAttribute() && child.GetEntityInstance() == node.GetEntityInstance()) {
                            return false;
                        }
                    }
                }
                else {
                    // A new child that has a start date replaces a same-attribute, same-instance
                    // child that has none. The old node is removed and loses one reference, and
                    // the new node is appended at the end rather than put in the old slot.
                    // Example: with children [A(X, I, no start)], adding B(X, I, start set) leaves
                    // [B] and returns true.
                    for (int i = 0; i < m_Children.Size(); ++i) {
                        LocalDecisionReportNode child = (LocalDecisionReportNode)m_Children.Get(i);
                        if (child.GetAttribute() == node.GetAttribute() && child.GetEntityInstance() == node.GetEntityInstance() &&
                            child.GetStartRelevance() == null) {
                            m_Children.Remove(i);
                            child.RemoveReference();
                            m_Children.Add(node);
                            return true;
                        }
                    }
                }
            }
            // Relationship and entity-instance children, and attribute children that matched
            // nothing above, are added only when the list does not already contain the node.
            if (!m_Children.Contains(node)) {
                m_Children.Add(node);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Merges attribute lists, keeping first-seen order and skipping duplicates via Contains.
        /// The first non-empty list is stored as given, not copied, so later merges append to that
        /// same list object. An empty first list leaves the field null, and
        /// GetContributingAttributes then returns the empty list.
        /// </summary>
        internal void AddContributingAttributes(List contributingAttributes) {
            if (m_ContributingAttributes == null) {
                if (!contributingAttributes.IsEmpty()) {
                    m_ContributingAttributes = contributingAttributes;
                }
            }
            else {
                for (int i = 0, isz = contributingAttributes.Size(); i < isz; ++i) {
                    Object obj = contributingAttributes.Get(i);
                    if (!m_ContributingAttributes.Contains(obj)) {
                        m_ContributingAttributes.Add(obj);
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows the id, plus the relationship and the attribute when they are present.
        /// </summary>
        public override string ToString() {
            StringBuffer buf = new StringBuffer("LocalDecisionReportNode[");
            buf.Append("id=");
            buf.Append(m_NodeId);
            if (m_Relationship != null) {
                buf.Append(" rel=");
                buf.Append(m_Relationship);
            }
            if (m_Attribute != null) {
                buf.Append(" attr=");
                buf.Append(m_Attribute);
            }
            buf.Append("]");
            return buf.ToString();
        }
    }
}
