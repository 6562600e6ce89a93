using System;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {

	
	/// <summary> A rule linerizer is used to linearize a set of rules into a single
	/// list of rule groups that respects the dependencies established
	/// between the rules.
	/// 
	/// <p> Internally, the linearizer consists of a rule pool and a
	/// concluding-rule map:
	/// <ul>
	/// <li> The rule pool contains a <code>RuleDependencyItem</code> for
	/// each rule that is part of the working set.</li>
	/// <li> The concluding-rule map associates the concluded entities with those rules that
	/// have these entities among their dependent objects.</li>
	/// </ul>
	/// </p>
	/// 
	/// <p> The rules that are part of the working set are sorted in the rule
	/// pool using <code>add</code>.  This builds the concluding-rule map.
	/// To linearize the rules, <code>linearize</code> is called. This
	/// performs a topological sort of the rules.
	/// </p>
	/// 
	/// 
	/// </summary>
	internal sealed class RuleLinearizer {

		/// <summary> This class represents the rules that are part of the
		/// working set.  Each <code>RuleDependencyItem</code> keeps track of
		/// the following information:
		/// <ul>
		/// <li> The rule sorte away.</li>
		/// <li> The set of rules on which this rule depends (the depending
		/// rules).</li>
		/// <li> The set of rules that depend on this rule (the dependent
		/// rules).</li>
		/// </ul>
		/// 
		/// </summary>
		private sealed class RuleDependencyItem {
			
			private readonly AbstractRule m_Rule;
			

			private readonly List m_DependingRules = new LinkedList();
			

			private readonly List m_DependentRules = new LinkedList();
			
			internal RuleDependencyItem(AbstractRule rule)  {
				m_Rule = rule;
			}
			
			internal AbstractRule GetRule() {
				return m_Rule;
			}
			
			/// <summary>
			/// Depending rules are the ones this rule waits for; a rule can be emitted once this
			/// list is empty.
			/// </summary>
			internal void AddDependingRule(RuleDependencyItem rule) {
				m_DependingRules.Add(rule);
			}
			
			internal void RemoveDependingRule(RuleDependencyItem rule) {
				m_DependingRules.Remove(rule);
			}
			
			internal bool HasNoDependingRules() {
				return m_DependingRules.IsEmpty();
			}
			
			internal void AddDependentRule(RuleDependencyItem rule) {
				m_DependentRules.Add(rule);
			}
			
			internal List GetDependentRules() {
				return m_DependentRules;
			}
			
			internal List GetDependingRules() {
				return m_DependingRules;
			}
			
			public override String ToString() {
				return "RuleDependencyItem { " + 
					"rule = " + m_Rule + " ; " + 
					"number of dependent rules = " + m_DependentRules.Size() + " ; " + 
					"number of depending rules = " + m_DependingRules.Size() + " }";
			}
		}
		
		
		/// <summary> The rule pool contains a <code>RuleDependencyItem</code> for each
		/// rule in the workign set.
		/// </summary>
		private readonly List m_RulePool = new LinkedList();
		
		/// <summary> The concluding-rule map maps the concluded entities to the rule
		/// that conclude them.
		/// </summary>
		private readonly Map m_ConcludingRule = new HashMap();

		
		//=================================================

		/// <summary> Inserts a new rule into the working set.
		/// 
		/// <p> To ensure its dependencies are properly estabished, the rule
		/// is also inserted into the underlying concluding rule map.  The entities
		/// that the rule conludes are associated with the rule in the map.
		/// </p>
		///
		/// </summary>
		internal void  AddRule(AbstractRule rule)  {
			RuleDependencyItem item = new RuleDependencyItem(rule);
			
			Iterator iter = rule.GetProvedObjects().Iterator();

			while ( iter.HasNext() ) 
			{
				Object o = iter.Next();

				// Only these kinds of proved object are keyed in the map; any other kind is
				// rejected so that a dependency is never silently dropped.
				if ( o is LocalAttribute || o is LocalRelationship || o is LocalOrder || o is LocalEntity)
				{
					// If two rules prove the same object, the rule added later replaces the
					// earlier one in the map, and dependencies point only at it.
					m_ConcludingRule.Put(o, item);
				}
				else 
				{
					throw new IllegalArgumentException("rule proves an unknown object type");
				}
			}

			m_RulePool.Add(item);
		}
		
		
		/// <summary> Performs a topological sort of the working set of rules
		/// to linearize these rules.
		///
		/// <p> Linearization proceeds as follows:
		/// <ul>
		/// <li> The dependent/depending-rules information stored in
		/// <code>RuleDependencyItem</code>s are filled in for each rule.</li>
		/// <li> The rule pool is examined for rules with no depending rules.
		/// If a rule is found, it is added linearization list, and is removed
		/// from the rule pool.  The information about all depending rules is updated as
		/// well.</li>
		/// <li> After siev of all rules with depending rules, we will have
		/// a set of circular dependencies. These are identified and linearized.</li>
		/// </ul>
		/// </p>
		/// 
		/// </summary>
		/// <returns> Linearized rules:
		/// <ul>
		/// <li> As a sequence of <code>AbstractRule</code>s, or</li>
		/// <li> <code>LOOP_START</code>/<code>AbstractRule</code>.../<code>LOOP_END</code> if the rules involve a cycle.</li>
		/// </ul>
		/// </returns>
		internal List Linearize()  {
			List list  = new ArrayList();
			
			// Calculate all dependencies and build ruleDependencyTable entries.
			Iterator iter = m_RulePool.Iterator();

			while ( iter.HasNext() ) 
			{
				RuleDependencyItem item = (RuleDependencyItem) iter.Next();
				AbstractRule rule = item.GetRule();
				
				// The rule's own entity is counted as a dependency, so rules that conclude the
				// entity come before it.
				List set = new ArrayList(rule.GetDependentObjects());
				set.Add(rule.GetEntity());
				// Dependencies are resolved here, after every rule has been added, so the order of
				// AddRule calls does not matter.
				AddReferencedItems(item, set);
			}
			
			// Linearize the rules.
			while ( ! m_RulePool.IsEmpty() ) 
			{
				// Linearize things without circular dependencies.
				bool foundNoLoop = false;
				iter = m_RulePool.Iterator();

				while ( iter.HasNext() ) 
				{
					RuleDependencyItem item  = (RuleDependencyItem) iter.Next();

					// Several rules can be released in one sweep; one that is freed by an item
					// removed later in the same sweep waits for the next pass.
					if (item.HasNoDependingRules()) 
					{
						// If a rule has no necessary previous rules, we can add it to the list.
						list.Add(item.GetRule());
						iter.Remove();
						
						foundNoLoop = true;
						
						// Remove the rule as a preceeding item from the lists of succeeding items.
						Iterator itemIterator = item.GetDependentRules().Iterator();

						while ( itemIterator.HasNext() ) 
						{
							RuleDependencyItem temp  = (RuleDependencyItem) itemIterator.Next();
							temp.RemoveDependingRule(item);
						}
					}
				}
				
				// A sweep that removes nothing means every rule left waits on another one, so at
				// least one cycle must be present.
				if (! foundNoLoop ) 
				{
					// There is a loop of circular dependencies. Find the smallest of them.
					List smallestLoop = FindSmallestLoop();
					
					// Since it's a loop we know something about the rules.
					// Put them in a block together and call the underlying rules with the flag,
					// to tell them, that data might not be available.
					list.Add(LOOP_START);
					Iterator iterSmallLoop = smallestLoop.Iterator();

					while ( iterSmallLoop.HasNext() ) 
					{
						RuleDependencyItem item  = (RuleDependencyItem) iterSmallLoop.Next();
						list.Add(item.GetRule());
						// Removing a whole loop lets its dependents become free on later passes,
						// so the outer loop keeps making progress.
						m_RulePool.Remove(item);
						
						// Remove the rule as a preceeding item from the lists of succeeding items.
						Iterator itemIterator = item.GetDependentRules().Iterator();

						while ( itemIterator.HasNext() ) 
						{
							RuleDependencyItem temp  = (RuleDependencyItem) itemIterator.Next();
							temp.RemoveDependingRule(item);
						}
					}
					
					list.Add(LOOP_END);
				}
			}
			
			return list;
		}
		
		//=================================================
		
		/// <summary> Helper method to insert a rule into the concluding-rule map.  The
		/// union of both the <em>proved</em> and <em>dependent</em>
		/// objects are taken from the rule is the complete set of
		/// objects to inserted into the map.
		/// 
		/// <p> This method is used to build the concluding-rule
		/// map.</p>
		///
		/// </summary>
		private void  AddReferencedItems(RuleDependencyItem item, Collection refItems)  
		{
			Iterator iter = refItems.Iterator();

			while ( iter.HasNext() ) 
			{
				Object o = iter.Next();
				RuleDependencyItem conItem  = (RuleDependencyItem) m_ConcludingRule.Get(o);
				
				if (conItem != null) 
				{
					// The link is stored in both directions: dependents are needed when releasing
					// a rule and depending rules when checking whether it is ready.
					conItem.AddDependentRule(item);
					item.AddDependingRule(conItem);
				}
			}
		}
		
		
		/// <summary> Evaluates the rules in the rule pool and builts a list of lists that 
		/// contain all necessary data to descsribe a rule loop. The smallest list is
		/// returned.
		/// </summary>
		private List FindSmallestLoop() 
		{
			List smallestLoop = null;
			
			// Search for loops
			Iterator iter = m_RulePool.Iterator();

			while ( iter.HasNext() ) 
			{
				RuleDependencyItem item = (RuleDependencyItem) iter.Next();
				
				List loop = new ArrayList();
				// Each pool item is tried as a starting point; a shorter loop found earlier bounds
				// how deep later searches go.
				if (BuildLoop(loop, item, smallestLoop)) 
				{
					if (smallestLoop == null || loop.Size() < smallestLoop.Size()) 
					{
						smallestLoop = loop;
					}
				}
			}
			
			return smallestLoop;
		}
		
		private bool BuildLoop(List loop, RuleDependencyItem item, List smallestLoop) 
		{
			// Reaching an item already on the path counts as a loop; the whole path is returned,
			// including any lead-in before the cycle.
			if (loop.Contains(item)) 
			{
				// found a loop... 
				return true;
			}
			loop.Add(item);
			
			// Paths as long as the best loop so far are cut off, because they cannot give a
			// smaller one.
			if (smallestLoop != null && loop.Size() >= smallestLoop.Size()) 
			{
				return false;
			}
			
			Iterator iter = item.GetDependingRules().Iterator();

			while ( iter.HasNext() ) 
			{
				RuleDependencyItem loopItem = (RuleDependencyItem) iter.Next();
				// One failing branch abandons the whole start item, and the path list keeps every
				// item visited along all branches explored.
				if (!BuildLoop(loop, loopItem, smallestLoop)) {
					return false;
				}
			}
			
			return true;
		}
		
		
		//=================================================
		
		public static readonly Object LOOP_START = "begin loop";
		public static readonly Object LOOP_END = "end loop";
		

		public override String ToString() {
			return "RuleLinearizer { " + 
				"rule pool size = " + m_RulePool.Size() + " ; " + 
				"concluding rules size = " + m_ConcludingRule.Size() + " }";
		}
	}
}
