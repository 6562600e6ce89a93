/*
 * Maintains a ranked ordering of one entity's instances for a LocalOrder, sorted by a list of
 * attributes that each sort ascending or descending. MarkUsedAttribute builds that key list.
 * Think(session, instances) then re-sorts only the instances whose dirty flag for this rule is
 * set, merges them into the untouched remainder of the stored order, assigns ranks, writes the
 * result to the session's OrderRegistry and clears the flags. The per-instance Think and
 * BackwardChain do nothing, so all of the work happens in the list form of Think.
 */
using System;
using Arrays = Oracle.Determinations.Masquerade.Util.Arrays;
using ArrayList = Oracle.Determinations.Masquerade.Util.ArrayList;
using BitSet = Oracle.Determinations.Masquerade.Util.BitSet;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Collections = Oracle.Determinations.Masquerade.Util.Collections;
using Comparator = Oracle.Determinations.Masquerade.Util.Comparator;
using List = Oracle.Determinations.Masquerade.Util.List;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using HaleyBitSet = Oracle.Determinations.Engine.Util.HaleyBitSet;

namespace Oracle.Determinations.Engine.Local
{
	
	/// <summary> Making an {@code AbstractRule} concrete in order to factor out general sorting logic from specific order implementation.  </summary>
	public sealed class OrderRule:AbstractRule
	{
		/// <summary>
		/// The order this rule keeps up to date in the session's OrderRegistry.
		/// </summary>
		private readonly LocalOrder m_Order;

		/// <summary>
		/// Bit i set means the attribute at index i of m_ReferencedAttributes sorts descending.
		/// </summary>
		private readonly BitSet m_Descending;

		/// <summary>
		/// Sort keys in priority order: earlier attributes decide first, and later ones only break
		/// ties.
		/// </summary>
		private readonly List m_ReferencedAttributes;

        /// <summary> </summary>
        /// <param name="order">
        /// </param>
        public OrderRule(LocalOrder order) : base(order.GetLocalEntity())
		{
			m_Order = order;
			m_Descending = new BitSet();
			m_ReferencedAttributes = new ArrayList();
		}

        public override List GetProvedObjects()
        {
            // The rule proves exactly one object, the order itself.
            return Arrays.AsList(new Object[]{m_Order});
        }

        /// <summary> </summary>
        /// <param name="attr">
        /// </param>
        /// <param name="descending">
        /// </param>
        public void MarkUsedAttribute(LocalAttribute attr, bool descending)
		{
			// A repeated attribute is ignored, so the descending flag from its first registration
			// stays in effect.
			if (!m_ReferencedAttributes.Contains(attr))
			{
				// pos is taken before Add, so it equals the new attribute's index and the
				// descending bit lines up with it.
				int pos = m_ReferencedAttributes.Size();
				m_ReferencedAttributes.Add(attr);
				if (descending)
				{
					m_Descending.Set(pos);
				}
				// Only newly added attributes reach this call, so each attribute registers this
				// rule once.
				attr.AddReferencingRule(this);
			}
		}
		
		internal LocalOrder GetConcludingOrder()
		{
			return m_Order;
		}
		
		/// <summary> </summary>
		/// <param name="session">
		/// </param>
		/// <param name="instances">
		/// </param>
		public override void Think(LocalSession session, List instances)
		{
			int iSize = instances.Size();
			// Bit set indexed by instance identifier (1 up to the largest issued) in the loops below.
			HaleyBitSet requiresOrdering = new HaleyBitSet(session.GetMaximumEntityInstanceId(m_Entity) + 1);
			// track which instances require re-ordering
			
			OrderRegistry orderReg = session.GetOrders();
			List order = orderReg.GetOrder(m_Order);
			List preserved = new ArrayList(iSize); // these have to be 'moved' from existing to preserved position.
			// will be in pre-Merge order
			List reordered = new ArrayList();
			// will be in pre-merge order
			int thisRuleID = GetID();
			
			for (int i = 0; i < iSize; i++)
			{
				LocalEntityInstance current = (LocalEntityInstance) instances.Get(i);
				// Only instances in the given list are checked. A dirty instance outside it is
				// treated as unchanged and keeps its place.
				if (current.IsDirty(thisRuleID))
				{
					requiresOrdering.Set(current.GetIdentifier());
					reordered.Add(current);
				}
			}

            int bound = order.Size();
            // Walking the stored order keeps the clean instances in their existing sequence, and
            // Merge relies on that sequence already being sorted by comp.
            for (int j = 0; j < bound; j++)
			    {
				    RankedEntityInstance ei = (RankedEntityInstance) order.Get(j);
				    LocalEntityInstance instance = (LocalEntityInstance)ei.GetEntityInstance();
				    int instanceId = instance.GetIdentifier();
				    if (!requiresOrdering.Get(instanceId)) 
				    {
					    preserved.Add(instance);
				    }
			    }
            
			// A fresh comparator is built on each call, so it sees the current attribute list and
			// its size.
			AttributeComparator comp = new AttributeComparator(m_ReferencedAttributes, m_Descending);
			// Only the dirty instances are sorted; the clean ones are joined with them by a linear
			// merge instead of a full re-sort.
			Collections.Sort(reordered, comp);
			preserved = Merge(preserved, reordered, comp);
			// Ranks are computed over the whole merged list, so any instance's rank can shift when
			// one value changes.
			List rankedNewOrder = Rank(preserved, comp);
			orderReg.SetOrder(m_Order, rankedNewOrder);
			// clear the dirty flag.
			int len = reordered.Size();
			for (int i = 0; i < len; i++) 
			{
				LocalEntityInstance current = (LocalEntityInstance) reordered.Get(i);
				// Flags are cleared only after the new order is stored, so an exception earlier in
				// this method leaves the instances dirty for the next call.
				current.ClearDirty(thisRuleID);
			}
			// Dependent rules are invalidated only when at least one instance was re-sorted, so an
			// unchanged order triggers no further work.
			if (len > 0)
			{
				m_Order.InvalidateDependentRules(session);
			}
		}


        /// <summary> </summary>
        /// <param name="instance">
        /// </param>
        protected internal override void Think(LocalEntityInstance instance)
        {
        }

        /// <summary> </summary>
        /// <param name="instance">
        /// </param>
        /// <param name="reporter">
        /// </param>
        /// <param name="ruleRelevance"></param>
        public override void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter, Eval.Relevance ruleRelevance)
        {
        }

        /// <summary> </summary>
        /// <param name="visitor">
        /// </param>
        /// <param name="arg">
        /// </param>
        public override void VisitExpressions(Eval.ExpressionVisitor visitor, System.Object arg)
        {
            // The sort attributes are the rule's only inputs; visiting them lets a changed value
            // mark the rule dirty for that instance.
            int count = m_ReferencedAttributes.Size();
            for (int i = 0; i < count; i++)
            {
                visitor.VisitExpression(new Eval.ExpressionAttributeRef((LocalAttribute)m_ReferencedAttributes.Get(i)), arg);
            }
        }

        /// <summary> Private comparator that comparers EntityInstances for the purposes of sorting.
        /// </summary>
        private sealed class AttributeComparator : Comparator, System.Collections.IComparer
		{		
			private readonly List m_Attributes;
			private readonly BitSet m_Descending;
			private readonly int m_Count;
			
			protected internal AttributeComparator(List attributes, BitSet descending)
			{
				m_Attributes = attributes;
				m_Descending = descending;
				m_Count = attributes.Size();
			}

            public int Compare(object o1, object o2)
			{
				EntityInstance e1 = (EntityInstance) o1;
				EntityInstance e2 = (EntityInstance) o2;
				int rank = AdjacentRank(e1, e2);
				if (rank == 0)
				{
					// When all keys tie, the identifier difference decides, so instances with
					// different identifiers never compare equal and the sort result is
					// deterministic.
					rank = e1.GetIdentifier() - e2.GetIdentifier();
				}
				return rank;
			}
			
			/// <summary>
			/// Compares the attributes in list order and returns the first non-zero result. Nulls
			/// sort before uncertain values, and both sort before known values; the descending bit
			/// reverses only known values. When both sides are null, or both are uncertain, at some
			/// attribute, 0 is returned at once and later attributes are not compared. Example:
			/// descending values 3 and 7 give attr2.CompareTo(attr1) &gt; 0, so 7 comes first.
			/// </summary>
			internal int AdjacentRank(EntityInstance e1, EntityInstance e2)
			{
                int cmp;
                for (int i = 0; i < m_Count; ++i)
                {
                    LocalAttribute attr = (LocalAttribute) m_Attributes.Get(i);
                    Object attr1 = attr.GetValue(e1);
                    Object attr2 = attr.GetValue(e2);
                    if (attr1 == null)
                    {
                        if (attr2 == null) 
                        {
                            return 0;
                        }
                        else
                        {
                            cmp = -1;
                        }
                    }
                    else if (attr2 == null)
                    {
                        cmp = 1;
                    }
                    else if (attr1 == Uncertain.INSTANCE)
                    {
                        if (attr2 == Uncertain.INSTANCE)
                        {
                            return 0;
                        }
                        else
                        {
                            cmp = -1;
                        }
                    }
                    else if (attr2 == Uncertain.INSTANCE)
                    {
                        cmp = 1;
                    }
                    else if (m_Descending.Get(i))
                    {
                        cmp = ((IComparable) attr2).CompareTo(attr1);

                    }
                    else
                    {
                        cmp = ((IComparable) attr1).CompareTo(attr2);
                    }
                    if (cmp != 0)
                    {
                        return cmp;
                    }
                }

                return 0;
			}
			
			/// <summary>
			/// Classifies an instance by the first attribute only: -2 for null, -1 for uncertain, 1
			/// for any known value. At least one attribute must be registered, as index 0 is read.
			/// </summary>
			internal int TrivialRank(EntityInstance ei)
			{
                LocalAttribute attr = (LocalAttribute) m_Attributes.Get(0);
                Object val = attr.GetValue(ei);
				if (val == null)
				{
					return - 2;
				}
                if (val == Uncertain.INSTANCE)
				{
					return - 1;
				}
                return 1;
			}
		}
		
		
		/// <summary> Computes the ranks for the argument list.
		/// </summary>
		private static List Rank(List eiList, AttributeComparator comparator) // of LocalEntityInstance
        {
			int bound = eiList.Size();
			int lastRank = -2;
			List ret = new ArrayList(bound);
			if (bound == 0)
			{
				// Empty input returns the shared empty list rather than ret.
				return Collections.EMPTY_LIST;
			}
			else if (1 == bound)
			{
				LocalEntityInstance current = (LocalEntityInstance) eiList.Get(0);
				lastRank = comparator.TrivialRank(current);
				return Collections.SingletonList(new RankedEntityInstance(current, lastRank));
			}
			
			// Leading instances get their trivial rank up to the first one with a known
			// first-attribute value. That one gets rank 1 and stops the loop with i pointing at
			// it.
			int i = 0;
			while (i < bound)
			{
				LocalEntityInstance current = (LocalEntityInstance) eiList.Get(i);
				lastRank = comparator.TrivialRank(current);
				ret.Add(new RankedEntityInstance(current, lastRank));
				if (lastRank > 0)
				{
					break;
				}
				++i;
			}
			// i < bound holds only when a known value was found; if every instance was null or
			// uncertain, all ranks are already assigned.
			if (i < bound)
			{
				LocalEntityInstance previous = (LocalEntityInstance) eiList.Get(i);
				while (++i < bound)
				{
					LocalEntityInstance current = (LocalEntityInstance) eiList.Get(i);
					// From here each instance takes the previous rank, plus one when it differs
					// from its predecessor on any attribute. Example: ascending values null,
					// uncertain, 5, 5, 7 get ranks -2, -1, 1, 1, 2.
					int adjacent = comparator.AdjacentRank(previous, current);
					if (adjacent != 0)
					{
						++lastRank;
					}
					ret.Add(new RankedEntityInstance(current, lastRank));
					previous = current;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Two-way merge of lists that are each already sorted by comparator; on a tie the element
		/// from list1 goes first. Each element is visited once, so the cost is linear in sz1 + sz2.
		/// </summary>
		private static List Merge(List list1, List list2, Comparator comparator)
		{
			// Important to return fresh List, else can alter ordering lists.
			int sz1 = list1.Size();
			int sz2 = list2.Size();
			List merged = new ArrayList(sz1 + sz2);
			int cnt1 = 0, cnt2 = 0;
			while (cnt1 < sz1 && cnt2 < sz2)
			{
				Object entity1 = list1.Get(cnt1);
				Object entity2 = list2.Get(cnt2);
				int comparison = comparator.Compare(entity1, entity2);
				if (comparison <= 0)
				{
					merged.Add(entity1);
					++cnt1;
				}
				else 
				{
					merged.Add(entity2);
					++cnt2;
				}
			}
			
			// If any elements left, add them unconditionally.
			if (cnt1 < sz1)
			{
				// At most one list has leftovers when the loop ends, and those are already in
				// order.
				merged.AddAll(list1.SubList(cnt1, sz1));
			}
			else if (cnt2 < sz2)
			{
				merged.AddAll(list2.SubList(cnt2, sz2));
			}
			return merged;
		}
	}
}
