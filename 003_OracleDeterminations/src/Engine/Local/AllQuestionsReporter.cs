using Oracle.Determinations.Masquerade.Util;

using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Util;

namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// Gathers, during one backward chain, every unknown attribute or relationship instance that
	/// could be asked of the user. A bit set for each entity instance makes sure each slot is
	/// visited and asked at most once.
	/// </summary>
	internal sealed class AllQuestionsReporter : BackwardChainReporter
	{
		private readonly List m_QuestionList;
		private readonly Map m_BooleanLookup;
		private readonly Map m_ValueLookup;
		private readonly Map m_RelLookup;
		
		internal AllQuestionsReporter()
		{
			m_QuestionList = new ArrayList();
			m_BooleanLookup = new HashMap();
			m_ValueLookup = new HashMap();
			m_RelLookup = new HashMap();
		}
		
		public void StartBackwardChain(LocalEntityInstance instance)
		{
			// Only the question list is reset when a chain starts; the lookups are cleared when
			// the chain ends, so a new chain begins with no instance marked as visited.
			m_QuestionList.Clear();
		}
		
		public void EndBackwardChain()
		{
			m_BooleanLookup.Clear();
			m_ValueLookup.Clear();
			m_RelLookup.Clear();
		}
		
		public BackwardChainFlags GetFlags()
		{
			return BackwardChainFlags.RELEVANT;
		}
		
		public bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Relevance expressionRelevance)
		{
			
			// check against our lookup table. if this instance is already in it,
			// skip it.
			
			HaleyBitSet lookup = (HaleyBitSet)m_RelLookup.Get(instance);
			if (lookup == null)
			{
				// Relationship slots are numbered across the whole rulebase, so the set is sized
				// by the rulebase relationship count.
				lookup = new HaleyBitSet(instance.GetEntity().GetRulebase().GetRelationshipCount());
				m_RelLookup.Put(instance, lookup);
			}
			
			int index = relationship.GetSlot();
			
			// Returns true only on the first visit, so the traversal never descends into the same
			// relationship twice.
			if (!lookup.Get(index))
			{
				lookup.Set(index);
				return true;
			}
			
			return false;
		}
		
		public void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible)
		{
			return ;
		}
		
		public bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Relevance relevance)
		{
			// An attribute fed by an influencing heuristic rule is marked as a possible question,
			// but its rules are not followed any further.
			if (attr.HasInfluencingHeuristicRule())
			{
				MarkAttributeInstance(instance, attr, invisible, relevance);
				return false; // can't go further. the influencing rule assigns the value.
			}
			
			
			// our lookup thinks in terms of index
			int index = attr.GetSlot();
			
			LocalEntity ent = attr.GetLocalEntity();
			// Boolean and non-boolean attributes have separate slot numberings, sized by the
			// entity's boolean count and value count, so each kind has its own bit set.
			if (attr.GetValueType() == HaleyType.BOOLEAN)
			{
				HaleyBitSet lookup = (HaleyBitSet)m_BooleanLookup.Get(instance);
				if (lookup == null)
				{
					lookup = new HaleyBitSet(ent.GetBooleanCount());
					m_BooleanLookup.Put(instance, lookup);
				}
				
				// check against our lookup table. if this instance is already in it,
				// skip it.
				
				if (!lookup.Get(index))
				{
					lookup.Set(index);
					return true;
				}
			}
			else
			{
				HaleyBitSet lookup = (HaleyBitSet)m_ValueLookup.Get(instance);
				if (lookup == null)
				{
					lookup = new HaleyBitSet(ent.GetValueCount());
					m_ValueLookup.Put(instance, lookup);
				}
				
				
				// check against our lookup table. if this instance is already in it,
				// skip it.
				
				if (!lookup.Get(index))
				{
					lookup.Set(index);
					return true;
				}
			}
			
			return false;
		}
		
		public void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible)
		{
			return ;
		}

		/// <summary>
		/// Records a question only the first time a slot is seen, and only if the attribute can be
		/// unknown and the instance is not hypothetical.
		/// </summary>
		public void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance)
		{
			// our lookup thinks in terms of index
			int index = attr.GetSlot();

			LocalEntity ent = attr.GetLocalEntity();
			if (attr.GetValueType() == HaleyType.BOOLEAN)
			{
				HaleyBitSet lookup = (HaleyBitSet)m_BooleanLookup.Get(instance);
				if (lookup == null)
				{
					lookup = new HaleyBitSet(ent.GetBooleanCount());
					m_BooleanLookup.Put(instance, lookup);
				}

				// check against our lookup table. if this instance is already in it,
				// skip it.

				if (!lookup.Get(index))
				{
					lookup.Set(index);
				}
				else
				{
					return;
				}
			}
			else
			{
				HaleyBitSet lookup = (HaleyBitSet)m_ValueLookup.Get(instance);
				if (lookup == null)
				{
					lookup = new HaleyBitSet(ent.GetValueCount());
					m_ValueLookup.Put(instance, lookup);
				}

				// check against our lookup table. if this instance is already in it,
				// skip it.

				if (!lookup.Get(index))
				{
					lookup.Set(index);
				}
				else
				{
					return;
				}
			}


			if (attr.IsEverUnknown(instance) && !instance.IsHypothetical())
			{
				LocalQuestion question = new LocalQuestion(attr, instance);
				m_QuestionList.Add(question);
			}
		}

		public void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Expression[] subExpressions, bool invisible, Relevance expressionRelevance)
		{
			// our lookup thinks in terms of index
			int index = relationship.GetSlot();

			HaleyBitSet lookup = (HaleyBitSet)m_RelLookup.Get(instance);
			if (lookup == null)
			{
				lookup = new HaleyBitSet(instance.GetEntity().GetRulebase().GetRelationshipCount());
				m_RelLookup.Put(instance, lookup);
			}

			// check against our lookup table. if this instance is already in it,
			// skip it.

			if (!lookup.Get(index))
			{
				lookup.Set(index);
			}
			else
			{
				return;
			}

			// A question is added only when the relationship is neither known nor uncertain, and
			// the instance is not hypothetical.
			if (!relationship.IsKnown(instance) && !relationship.IsUncertain(instance) && !instance.IsHypothetical())
			{
				LocalQuestion question = new LocalQuestion(instance, relationship);
				m_QuestionList.Add(question);
			}
		}
		
		public void MarkExpressionFailure(LocalEntityInstance instance)
		{
			return ; // don't care!
		}

		internal List GetAllQuestions()
		{
			// Callers get a read-only view of the live list, so a later StartBackwardChain empties
			// what they hold.
			return Collections.UnmodifiableList(m_QuestionList);
		}
		
		public bool EnterRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible, Relevance relevance)
		{
			return true;
		}
		
		public void LeaveRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible)
		{
			return ;
		}
		
		public bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext, Relevance relevance)
		{
			return true;
		}
		
		public void LeaveExpression()
		{
			return ;
		}
	}
}
