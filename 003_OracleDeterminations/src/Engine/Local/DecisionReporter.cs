using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Util;

namespace Oracle.Determinations.Engine.Local {
	/**
	* A {@link BackwardChainReporter} that generates a {@link DecisionReport}.
	*/
	  
	internal sealed class DecisionReporter : BackwardChainReporter {
		private DecisionReportOptions m_Options;
		//Helps us know what kind of report we are supposed to create because we can't rely entirely on the DecisionReportOptions
		private readonly bool m_EventReport;
		private DecisionReportNodeSet m_NodeSet;
		private HaleyStack m_CurrentNodeStack;
		private LocalDecisionReportNode m_CurrentNode;
		private readonly Map m_ReportNodeLookup;
		//Use a separate map for the silent relationships and attributes, since they may be unexpanded at any of the point at which we need to manage silence
		private readonly Map m_SilentReportNodeLookup;
		//We want to keep the relationships for a given instance together
		private readonly Map m_RelReportNodeLookup;
		//Hold the entity instances and relationships that we've expanded already.  This will catch those that we encounter again, but that
		//we haven't had a chance to use the decision report node lookup maps for since we haven't seen all the needed facts
		private ArrayList m_CurrentEntityInstanceStack;
		private ArrayList m_CurrentObjectStack;

		private ArrayList m_CurrentEntityInstanceItemStack;
		private ArrayList m_CurrentEntityInstanceItemTargetStack;
		private ArrayList m_CurrentEntityInstanceItemRelationshipStack;

		/**
		* Constructs a <code>DecisionReporter</code> with the default {@link
		* DecisionReportOptions}.
		*/
		public DecisionReporter(): this(DecisionReportOptions.RELEVANT, false) {}
		
		/**
		* Constructs a <code>DecisionReporter</code> with the specified {@link
		* DecisionReportOptions}.
		* @param options The options to use.
		*/ 
		public DecisionReporter(DecisionReportOptions options): this(options, false) {}

		protected internal DecisionReporter(DecisionReportOptions options, bool eventReport) {
			m_Options = options;
			m_ReportNodeLookup = new HashMap();
			m_SilentReportNodeLookup = new HashMap();
			m_RelReportNodeLookup = new HashMap();
			m_CurrentNodeStack = new HaleyStack();
			m_CurrentEntityInstanceStack = new ArrayList();
			m_CurrentObjectStack = new ArrayList();
			m_CurrentEntityInstanceItemStack = new ArrayList();
			m_CurrentEntityInstanceItemTargetStack = new ArrayList();
			m_CurrentEntityInstanceItemRelationshipStack = new ArrayList();
			m_CurrentNode = null;
			m_EventReport = eventReport;
		}

		public void StartBackwardChain(LocalEntityInstance instance) {
			m_CurrentNode = null;
			m_NodeSet = new DecisionReportNodeSet();

			if (m_EventReport) {
				//add event
				m_CurrentNode = new LocalDecisionReportNode(m_NodeSet, instance);
				m_CurrentNode.AddReference();
				m_CurrentNodeStack.Push(m_CurrentNode);
			}
		}

		public void EndBackwardChain() {
			m_ReportNodeLookup.Clear();
			m_SilentReportNodeLookup.Clear();
			m_NodeSet = null;
			m_CurrentNodeStack.Clear();
			m_RelReportNodeLookup.Clear();
			// The node stack and lookups are cleared before this check, so a throw here still
			// leaves the reporter reset for the next chain.
			if (!m_CurrentEntityInstanceStack.IsEmpty() || !m_CurrentObjectStack.IsEmpty()) {
				throw new IllegalStateException("DecisionReporter object stack was not correctly balanced");
			}
		}

		public BackwardChainFlags GetFlags() {
			if (m_Options.IsShowIrrelevant()) {
				if (m_Options.IsShowRelevance()) {
					return BackwardChainFlags.ALL_WITH_RELEVANCE;
				}
				return BackwardChainFlags.ALL;
			}
			return BackwardChainFlags.RELEVANT;
		}

		/// <summary>
		/// Re-entering an instance/relationship pair already on the expansion stack is forced
		/// silent, so a recursive rule chain is reported once and never expanded into itself.
		/// </summary>
		public bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Relevance expressionRelevance ) {
			for (int i = 0; i < m_CurrentEntityInstanceStack.Size(); i++) {
				if (m_CurrentEntityInstanceStack.Get(i) == instance && m_CurrentObjectStack.Get(i) == relationship) {
					silent = true;
					break;
				}
			}

			bool expand;
			// Invisible nodes, and hypothetical ones when hypotheticals are hidden, get no report
			// node; they are still pushed on the object stacks when expanded so Leave can pop them
			// in step.
			if (invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical()) {
				//Expanding will have no impact on the report, and we are clearly not expanded at this point
				expand = !silent;
			} else {
				Map relsInstLookup = (Map) m_RelReportNodeLookup.Get(instance);
				if (relsInstLookup == null) {
					relsInstLookup = new HashMap();
					m_RelReportNodeLookup.Put(instance, relsInstLookup);
				}

				LocalDecisionReportNode reportNode;
				bool doExpand;
				// One node per instance and relationship; a second encounter only links it under
				// the current node and never expands it again.
				if (relsInstLookup.ContainsKey(relationship)) {
					//This instance has been expanded for a report node on this relationship before -- no need to add and reference it again
					reportNode = (LocalDecisionReportNode)relsInstLookup.Get(relationship);
					doExpand = false;
				} else {
					//Otherwise, we create a new report node and get started
					reportNode = new LocalDecisionReportNode(m_NodeSet, relationship, instance);
					relsInstLookup.Put(relationship,reportNode);
					doExpand = true;
				}

				//Manage the decision report node tree structure
				if (m_CurrentNode == null) {
					m_CurrentNode = reportNode; //root of decision report, because there isn't any other node on the stack
					m_CurrentNode.AddReference();
				} else if (m_CurrentNode.AddChild(reportNode)) {
					reportNode.AddReference();
				}

				if (doExpand && !silent) {
					//We'll expand if we are required at first encounter with the relationship instance, while keeping our report tree in shape
					m_CurrentNodeStack.Push(reportNode);
					m_CurrentNode = reportNode;
					expand = true;
				} else {
					//Not going to expand, we are already expanded, either in this call or a previous one
					expand = false;
				}
			}

			// The instance and object stacks must only grow when true is returned; the Leave call
			// is expected only then, and EndBackwardChain throws if they are left unbalanced.
			if (expand) {
				m_CurrentEntityInstanceStack.Add(instance);
				m_CurrentObjectStack.Add(relationship);
			}

			return expand;
		}

		public void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent,bool invisible) {
			// Must use the same test as EnterRelationshipInstance, otherwise the node stack is
			// popped for a node that was never pushed.
			bool newer = invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical();
			if(!newer) {
				m_CurrentNodeStack.Pop();
				// The root is never replaced by an empty stack, so GetRootNode still returns the
				// top node after the chain unwinds.
				if (!m_CurrentNodeStack.IsEmpty()) {
					m_CurrentNode = (LocalDecisionReportNode)m_CurrentNodeStack.Peek();
				}
			}
			m_CurrentEntityInstanceStack.Remove(m_CurrentEntityInstanceStack.Size()-1); 
			m_CurrentObjectStack.Remove(m_CurrentObjectStack.Size()-1);
		}

		/// <summary>
		/// Marks a relationship that was evaluated but not expanded; it shares the per-instance
		/// lookup with EnterRelationshipInstance so both reach the same node.
		/// </summary>
		public void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Expression[] subExpressions, bool invisible, Relevance expressionRelevance ) {
			if (invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical()) {
				return;
			}

			Map relsInstLookup = (Map) m_RelReportNodeLookup.Get(instance);
			if (relsInstLookup == null) {
				relsInstLookup = new HashMap();
				m_RelReportNodeLookup.Put(instance, relsInstLookup);
			}

			List attrs = new ArrayList(5);

			if(subExpressions != null)
			{
				for(int i = 0;i < subExpressions.Length;i++)
					ContributingAttributeVisitor.INSTANCE.VisitExpression(subExpressions[i],attrs);
			}
			
			LocalDecisionReportNode relNode;
			if (!relsInstLookup.ContainsKey(relationship)) {
				relNode = new LocalDecisionReportNode(m_NodeSet, relationship, instance);
				relsInstLookup.Put(relationship, relNode);
			} else {
				relNode = (LocalDecisionReportNode) relsInstLookup.Get(relationship);
			}

			// Contributing attributes accumulate on the shared node across marks; an empty list
			// adds nothing.
			if (!attrs.IsEmpty()) {
				relNode.AddContributingAttributes(attrs);
			}
			
			if (m_CurrentNode == null) {
				m_CurrentNode = relNode; //root of decision report, because there isn't any other node on the stack
				m_CurrentNode.AddReference();
			} else if (m_CurrentNode.AddChild(relNode)) {
				relNode.AddReference();
			}
		}

		private void AddNodeToDecisionReport(LocalDecisionReportNode node) {
			if (m_CurrentNode == null) {
				//This must be a silent attribute within a silent relationship on its first encounter in the decision report, 
				//which also happens to be a silent root of the decision report
				m_CurrentNode = node;
				m_CurrentNode.AddReference();
			} else if (m_CurrentNode.AddChild(node)) {
				node.AddReference();
			}
		}

		/// <summary>
		/// Children are relinked under the current node so the subtree of a node kept out of the
		/// report still appears in it.
		/// </summary>
		private void AddChildrenOfNodeToDecisionReport(LocalDecisionReportNode node) {
			// Need to include everything below this node
			List children = node.GetChildren();

			for (int i=0;i<children.Size();i++) {
				// It can safely be assumed that children of attribute nodes are always unreported
				// so don't do == comparison
				AddNodeToDecisionReport((LocalDecisionReportNode) children.Get(i));
			}
		}

		public bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Relevance relevance ) {
			for (int i = 0; i < m_CurrentEntityInstanceStack.Size(); i++) {
				if (m_CurrentEntityInstanceStack.Get(i) == instance && m_CurrentObjectStack.Get(i) == attr) {
					silent = true;
					break;
				}
			}

			LocalDecisionReportNode reportNode = GetOrCreateAttributeNode(instance, attr,relevance,silent);
			// A node with no references has never been placed in the report, so this is its first
			// encounter and the only one that may expand.
			bool doExpand = reportNode.GetReferenceCount() == 0;

			bool newer = invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical();

			bool expand = doExpand && !silent;

			// The reference is taken even though the node is not linked, so a later encounter sees
			// a count above zero and does not expand it again.
			if(newer) {
				//Expanding will have no impact on the report
				reportNode.AddReference(); //Since it'll be remove later when we call RemoveInvisibles		
			} else {
				AddNodeToDecisionReport(reportNode);
			}

			// Unlike relationships, attribute nodes are pushed even when invisible, so
			// LeaveAttributeInstance always pops.
			if (expand) {
				//We'll expand if we are required at first encounter with the attribute instance
				m_CurrentNodeStack.Push(reportNode);
				m_CurrentNode = reportNode;
				m_CurrentEntityInstanceStack.Add(instance);
				m_CurrentObjectStack.Add(attr);
			} else if( newer ) {
				AddChildrenOfNodeToDecisionReport(reportNode);
			}

			return expand;
		}
		
		public void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible) {
			bool newer = invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical();
			// Pops in the reverse order of EnterAttributeInstance; this must only run for an Enter
			// that returned true.
			m_CurrentEntityInstanceStack.Remove(m_CurrentEntityInstanceStack.Size()-1);
			m_CurrentObjectStack.Remove(m_CurrentObjectStack.Size()-1);
			LocalDecisionReportNode reportNode = (LocalDecisionReportNode) m_CurrentNodeStack.Pop();
			if (!m_CurrentNodeStack.IsEmpty()) {
				m_CurrentNode = (LocalDecisionReportNode) m_CurrentNodeStack.Peek();
			}

			if(newer) {
				/* attrInstance already added to report, so to avoid a partial matching silent false node
				 * in the report, need to ensure that we AddRef to the nested node after we unexpand, */
				AddChildrenOfNodeToDecisionReport(reportNode);
			}
		}

		public void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance ) {
			if (invisible || instance.IsHypothetical() && !m_Options.IsShowHypothetical()) {
				return;
			}

			LocalDecisionReportNode reportNode = GetOrCreateAttributeNode(instance, attr, relevance, false);
			if (m_CurrentNode != null) {
				if (m_CurrentNode.AddChild(reportNode)) {
					reportNode.AddReference();
				}
			} else {
				m_CurrentNode =reportNode;
				m_CurrentNode.AddReference();
			}
		}

		private LocalDecisionReportNode GetOrCreateAttributeNode(LocalEntityInstance instance, LocalAttribute attr, Relevance relevance, bool silent) {
			// Silent and non-silent encounters are kept in separate maps so a silent node never
			// stands in for a reported one.
			Map reportNodeLookup = silent ? m_SilentReportNodeLookup : m_ReportNodeLookup;

			Map attrInstLookup =  (Map) reportNodeLookup.Get(instance);
			if (attrInstLookup == null) {
				attrInstLookup = new HashMap();
				reportNodeLookup.Put(instance,attrInstLookup);
			}
			Map attrLookup = (Map) attrInstLookup.Get(attr);
			if (attrLookup == null) {
				attrLookup = new HashMap();
				attrInstLookup.Put(attr, attrLookup);
			}
			// Nodes are keyed by instance, then attribute, then relevance, so one attribute can
			// have a node per relevance.
			LocalDecisionReportNode attrNode =(LocalDecisionReportNode) attrLookup.Get(relevance);
			if (attrNode == null) {
				attrNode = new LocalDecisionReportNode(m_NodeSet, attr, instance, relevance);
				attrLookup.Put(relevance, attrNode);
			}
			return attrNode;
		}

		public void MarkExpressionFailure(LocalEntityInstance instance) {
			// Ignore this event
		}

		internal LocalDecisionReportNode GetRootNode() {
			return m_CurrentNode;
		}

		
		/* --------------------------------------------------------------------------
		 * Relationship Instance Item
		 * --------------------------------------------------------------------------
		 */
		public bool EnterRelationshipInstanceItem(LocalEntityInstance instance,LocalEntityInstance target,LocalRelationship relationship,bool silent, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance ) {
			for (int i = 0; i < m_CurrentEntityInstanceItemStack.Size(); i++) {
				LocalEntityInstance instanceItem = (LocalEntityInstance) m_CurrentEntityInstanceItemStack.Get(i);
				object instanceItemTarget = m_CurrentEntityInstanceItemTargetStack.Get(i);
				object instanceItemRelationship = m_CurrentEntityInstanceItemRelationshipStack.Get(i);
				if (instanceItem == instance && instanceItemTarget == target && instanceItemRelationship == relationship) {
					silent = true;
					break;
				}
			}
			
			// A triple already on the stack returns false and pushes nothing, so the matching
			// Leave must not be called for it.
			if(silent) {
				return false;
			} else {
				m_CurrentEntityInstanceItemStack.Add(instance);
				m_CurrentEntityInstanceItemTargetStack.Add(target);		
				m_CurrentEntityInstanceItemRelationshipStack.Add(relationship);		
				return true;
			}
		}

		public void LeaveRelationshipInstanceItem(LocalEntityInstance instance,LocalEntityInstance target,LocalRelationship relationship,bool silent,bool invisible) {
			m_CurrentEntityInstanceItemStack.Remove(m_CurrentEntityInstanceItemStack.Size()-1);
			m_CurrentEntityInstanceItemTargetStack.Remove(m_CurrentEntityInstanceItemTargetStack.Size()-1);		
			m_CurrentEntityInstanceItemRelationshipStack.Remove(m_CurrentEntityInstanceItemRelationshipStack.Size()-1);
		}

		/* --------------------------------------------------------------------------
		 * Expressions 
		 * --------------------------------------------------------------------------
		 */
		public bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext,Relevance relevance) {
			return true;
		}

		public void LeaveExpression() {}
	}
}
