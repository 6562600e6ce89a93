using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// A single node of a decision report.  The decision report is a log of why attributes were
    /// valued as they were, and how.  It has a tree-structure in which the leaf nodes represent
    /// modifications (e.g. changes or rule firings) and parent attribute states, while internal
    /// nodes represent rules that fired.
    /// </summary>
    public interface DecisionReportNode
    {
        /// <summary>
        /// Every node has a unique integer identifier within the same decision report.
        /// This allows implementors of the interface to write node sets to disk in
        /// a serialized form.
        /// </summary>
        /// <returns>The node identifier, which is unique within the current decision report.</returns>
        int GetNodeId();

        /// <summary>
        /// Is this node a leaf node, i.e. has GetChildren() an empty list of children?
        /// </summary>
        /// <returns>true iff this node is a leaf node.</returns>
        bool IsLeaf();

        /// <summary>
        /// The child nodes of this node.  A leaf node always has an empty list of children.
        /// Non-leaf nodes' children are all non-null and are all DecisionReportNodes.
        /// </summary>
        /// <returns>The child nodes of this nodes; an empty list if this is a leaf node.</returns>
        List GetChildren();

        /// <summary>
        /// For a node that represents an attribute, this is the attribute.
        /// </summary>
        /// <returns>null if this is not an attribute node; otherwise the attribute</returns>
        RBAttr GetAttribute();

        /// <summary>
        /// For a node that represents an attribute or relationship, this is the instance
        /// on whose evaluation the node is built.
        /// </summary>
        /// <returns>The entity instance for which this node was built.</returns>
        EntityInstance GetEntityInstance();


        /// <summary>
        /// For an attribute node, return the value of the attribute.
        /// </summary>
        /// <returns>null if this node is not an attribute node</returns>
        string GetAttributeText();

        /// <summary>
        /// If this node represents a rule, this returns the number of times the rule has fired.
        /// </summary>
        /// <returns>0 if the node is not a rule node.</returns>
        int GetReferenceCount();

        /// <summary>
        /// If this node represents a relationship, this is the relationship.
        /// </summary>
        /// <returns>null if this node does not represent a relationship</returns>
        Relationship GetRelationship();

        /// <summary>
        /// If this node represents a relationship, this is the text portion of the list retrieved from the 
        /// reference count. This should be a string of digits (ie "1").
        /// </summary>
        /// <returns>null if the node does not represent a relationship, the relationship text portion of the node 
        /// otherwise</returns>
        string GetRelationshipText();

        /// <summary>
        /// For an attribute node: the rules, if any, whose firing contributed to the value for this attribute.
        /// This is also called the "Justification".
        /// </summary>
        /// <returns>null if this is not an attribute node; otherwise the list of contributing rules.</returns>
        List GetContributingAttributes();

        /// <summary>
        /// A question for the attribute that this node represents, if any.
        /// </summary>
        /// <returns>The question, if any; null of none.</returns>
        Question GetQuestion();

        /// <summary>
        /// For attribute nodes, is this attribute or relationship relevant at (and after) a certain date
        /// </summary>
        /// <returns>null if not a temporal attribute or not known on all dates.</returns>
        ChangePointDate GetStartRelevance();

        /// <summary>
        /// For attribute nodes, is this attribute or relationship relevant before  a certain date
        /// </summary>
        /// <returns>null if not a temporal attribute or not known on all dates </returns>
        ChangePointDate GetEndRelevance();

        /// <summary>
        /// Returns the text of the current value of the decision report node. Included
        /// here to make it easier to access the value of the node without having to know 
        /// what kind of node it is to get a value.
        /// </summary>
        /// <returns>the text of the current value of the decision report node</returns>
        string GetCurrentText();
    }
}
