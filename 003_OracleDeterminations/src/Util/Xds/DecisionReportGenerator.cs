/*
 * Rebuilds a session's stored decision reports from the live engine session. For each report it
 * maps the stored entity instance to the engine instance, asks the engine attribute or
 * relationship for a fresh decision report, and converts that node graph into
 * DecisionReportNodeData that replaces the report's root. The conversion memoises nodes in a map
 * keyed by engine node id or by entity instance, so an engine node reached from several parents
 * becomes one shared data node. The two FindInstance overloads translate between engine instances
 * and session-data instances using the entity name and the instance label.
 */
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Util.Xds
{
    public sealed class DecisionReportGenerator {
        /// <summary>
        /// The generator holds no state beyond the two sessions, so a new one per call is enough.
        /// </summary>
        public static void UpdateAllDecisionReportData(SessionData sessionData, Session engineSession) {
            DecisionReportGenerator instance = new DecisionReportGenerator(sessionData, engineSession);
            instance.UpdateAllDecisionReportData();
        }
        
        private readonly SessionData m_SessionData;
        private readonly Session m_EngineSession;
        
        private DecisionReportGenerator(SessionData sessionData, Session engineSession) {
            m_SessionData = sessionData;
            m_EngineSession = engineSession;
        }
        
        public void UpdateAllDecisionReportData() {
            Iterator reports = ((Collection)m_SessionData.GetDecisionReports()).Iterator();
            while (reports.HasNext()) {
                DecisionReportData drd = (DecisionReportData)reports.Next();
                EntityInstanceData instanceData = drd.GetEntityInstance();
                // The update stops at this report with an exception; the reports before it have
                // already been given new roots.
                if (instanceData.IsDetached()) {
                    throw new IllegalStateException(
                        "Decision report for attribute " + drd.GetAttributeName() +
                        " cannot be updated - entity instance " + instanceData.GetInstanceLabel() + " no longer exists");
                }
                // Attribute reports use the stored relevant-only flag together with the relevant
                // start and end dates; relationship reports below pass only the flag.
                if (drd.GetDecisionReportType() == DecisionReportNodeType.RBAttr) {
                    EntityInstance instance = FindInstance(instanceData);
                    Entity entity = m_EngineSession.GetRulebase().GetEntity(instanceData.GetEntityInstanceSet().GetEntityName());
                    RBAttr attribute = entity.GetAttribute(drd.GetAttributeName());
                    DecisionReportOptions options = DecisionReportOptions.Relevant(drd.GetRelevantOnly()).
                        From(drd.GetRelevantStartDate()).UpTo(drd.GetRelevantEndDate());
                    DecisionReportNode reportNode = attribute.GetDecisionReport(instance, options);
                    // A fresh map for each report, so data nodes are shared within one report but
                    // never across reports.
                    Map createdNodes = new HashMap();
                    DecisionReportNodeData nodeData = ConvertDecisionReportNode(createdNodes, reportNode, false, true, null);
                    drd.SetRootNode(nodeData);
                }
                else {
                    EntityInstance instance = FindInstance(instanceData);
                    Entity entity = m_EngineSession.GetRulebase().GetEntity(instanceData.GetEntityInstanceSet().GetEntityName());
                    Relationship relationship = entity.GetRelationship(drd.GetRelationshipName());
                    DecisionReportOptions options = DecisionReportOptions.Relevant(drd.GetRelevantOnly());
                    DecisionReportNode reportNode = relationship.GetDecisionReport(instance, options);
                    Map createdNodes = new HashMap();
                    DecisionReportNodeData nodeData = ConvertDecisionReportNode(createdNodes, reportNode, false, true, null);
                    drd.SetRootNode(nodeData);
                }
            }
        }
        
        /// <summary>
        /// Converts one engine node and, recursively, its children. baseOnly keeps only base-level
        /// attributes, isRoot marks the top call, and rootDecisionNodeData is the data node that
        /// children of skipped nodes attach to. Returns the existing data node on a revisit, or
        /// null for a skipped attribute node.
        /// </summary>
        private DecisionReportNodeData ConvertDecisionReportNode(
            Map createdNodes,
            DecisionReportNode reportNode, 
            bool baseOnly,
            bool isRoot,
            DecisionReportNodeData rootDecisionNodeData
        ) {
            EntityInstance entityInstance = reportNode.GetEntityInstance();
            EntityInstanceData instanceData = FindInstance(entityInstance);
            DecisionReportNodeType type;
            string name;
            if (reportNode.GetRelationship() != null) {
                type = DecisionReportNodeType.Relationship;
                name = reportNode.GetRelationship().GetName();
            }
            else {
                type = DecisionReportNodeType.RBAttr;
                name = reportNode.GetAttribute().GetName();
            }
            // Engine node ids become plain numeric strings, so these keys cannot collide with the
            // "ei_" keys used for entity instance nodes.
            string key = Integer.ToString(reportNode.GetNodeId());
            DecisionReportNodeData nodeData = (DecisionReportNodeData)createdNodes.Get(key);
            if (nodeData == null) {
                if (reportNode.GetRelationship() != null) {
                    nodeData = new DecisionReportNodeData(instanceData, type, name,
                        reportNode.GetStartRelevance(), reportNode.GetEndRelevance());
                    // The node is stored before its children are converted, so if the same engine
                    // node is reached again further down, that call returns this object instead of
                    // recursing.
                    createdNodes.Put(key, nodeData);
                    Relationship relationship = reportNode.GetRelationship();
                    if (!baseOnly) {
                        // Known targets of the relationship become entity-instance children that
                        // carry the relationship node's relevance dates.
                        List targets = relationship.GetKnownTargets(entityInstance);
                        if (targets != null && !((Collection)targets).IsEmpty()) {
                            Iterator targetIterator = ((Collection)targets).Iterator();
                            while (targetIterator.HasNext()) {
                                EntityInstance childEI = (EntityInstance)targetIterator.Next();
                                DecisionReportNodeData childData = ConvertEIReportNode(createdNodes, childEI,
                                    reportNode.GetStartRelevance(), reportNode.GetEndRelevance());
                                if (childData != null) {
                                    nodeData.AddChild(childData);
                                }
                            }
                        }
                    }
                    Iterator children = ((Collection)reportNode.GetChildren()).Iterator();
                    while (children.HasNext()) {
                        DecisionReportNode child = (DecisionReportNode)children.Next();
                        DecisionReportNodeData childData = ConvertDecisionReportNode(createdNodes,
                            child, baseOnly, false, rootDecisionNodeData);
                        if (childData != null) {
                            nodeData.AddChild(childData);
                        }
                    }
                }
                else {
                    // In base-only mode a non-root attribute gets a data node only if it is a
                    // base-level attribute. Otherwise nodeData stays null, nothing is memoised,
                    // and this node's children are attached to the root.
                    if (baseOnly && !isRoot) {
                        if (reportNode.GetAttribute().GetInferencingType() == InferencingType.BASE_LEVEL_ATTR) {
                            nodeData = new DecisionReportNodeData(instanceData, type, name,
                                reportNode.GetStartRelevance(), reportNode.GetEndRelevance());
                            createdNodes.Put(key, nodeData);
                        }
                    }
                    else {
                        nodeData = new DecisionReportNodeData(instanceData, type, name,
                            reportNode.GetStartRelevance(), reportNode.GetEndRelevance());
                        createdNodes.Put(key, nodeData);
                        // rootDecisionNodeData is a parameter, so recording the root here reaches
                        // only this call and the children it converts.
                        if (isRoot) {
                            rootDecisionNodeData = nodeData;
                        }
                    }
                    Iterator children = ((Collection)reportNode.GetChildren()).Iterator();
                    while (children.HasNext()) {
                        DecisionReportNode child = (DecisionReportNode)children.Next();
                        DecisionReportNodeData childData = ConvertDecisionReportNode(createdNodes,
                            child, baseOnly, false, rootDecisionNodeData);
                        // Children of a skipped node attach to the root data node instead, which
                        // flattens intermediate attributes out of the tree; with no root, such
                        // children are dropped.
                        if ((nodeData != null) && (childData != null)) {
                            nodeData.AddChild(childData);
                        }
                        else {
                            if (baseOnly && (rootDecisionNodeData != null) && childData != null) {
                                rootDecisionNodeData.AddChild(childData);
                            }
                        }
                    }
                }
            }
            return nodeData;
        }
        
        private DecisionReportNodeData ConvertEIReportNode(Map createdNodes, EntityInstance childEI,
                ChangePointDate startRelevance, ChangePointDate endRelevance) {
            EntityInstanceData childEIData = FindInstance(childEI);
            // Keyed by entity name and identifier, so the same target reached through several
            // relationships yields one shared node that keeps the relevance dates of its first
            // visit.
            string key = "ei_" + childEI.GetEntity().GetName() + "_" + childEI.GetIdentifier();
            DecisionReportNodeData childData = (DecisionReportNodeData)createdNodes.Get(key);
            if (childData == null) {
                childData = new DecisionReportNodeData(childEIData,
                    DecisionReportNodeType.EntityInstance,
                    childEI.GetName(), startRelevance, endRelevance);
                createdNodes.Put(key, childData);
            }
            return childData;
        }
        
        /// <summary>
        /// Finds session data by entity name and instance name. Returns null when the session has
        /// no instance set for the entity, and throws when the set exists but lacks the instance.
        /// </summary>
        private EntityInstanceData FindInstance(EntityInstance instance) {
            EntityInstanceData instanceData = null;
            string entityName = instance.GetEntity().GetName();
            EntityInstanceSetData instanceSet = m_SessionData.FindEntityInstanceSet(entityName);
            if (instanceSet != null) {
                string label = instance.GetName();
                instanceData = instanceSet.FindEntityInstance(label);
                if (instanceData == null) {
                    throw new IllegalStateException("Instance " + label + " does not exist in session data");
                }
            }
            return instanceData;
        }
        
        /// <summary>
        /// Reverse lookup: returns null when the rulebase has no such entity, and throws when the
        /// entity exists but the session has no instance with that label.
        /// </summary>
        private EntityInstance FindInstance(EntityInstanceData instanceData) {
            EntityInstance instance = null;
            string entityName = instanceData.GetEntityInstanceSet().GetEntityName();
            Entity entity = m_EngineSession.GetRulebase().GetEntity(entityName);
            if (entity != null) {
                string label = instanceData.GetInstanceLabel();
                instance = entity.GetEntityInstance(m_EngineSession, label);
                if (instance == null) {
                    throw new IllegalStateException("Instance " + label + " does not exist in session");
                }
            }
            return instance;
        }
    }
}
