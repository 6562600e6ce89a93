/*
 * Backward-chain reporter that counts the attributes and relationships reached during a chain and,
 * unless silent, prints each newly reached attribute with its value, indented by nesting depth.
 * StartBackwardChain resets the counters and depth. EndBackwardChain clears only the visit sets,
 * so the counts can still be read after the chain ends until the next start. Each attribute of an
 * entity instance is reported at most once per chain.
 */
namespace Oracle.Determinations.Engine.Local
{
	using Oracle.Determinations.Engine.Local.Eval;
	using Oracle.Determinations.Engine.Util;
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;
	using Oracle.Determinations.Masquerade.Util;

	public sealed class QuestionReport : BackwardChainReporter
	{
		/// <summary>
		/// Raised only when EnterAttributeInstance returns true and lowered in
		/// LeaveAttributeInstance.
		/// </summary>
		private int m_Indent; // Current depth
		private int m_MarkedAttributes;
		private int m_TraversedAttributes;
		private int m_MarkedRelationships;
		private int m_TraversedRelationships;
		private readonly bool m_Silent;
		/// <summary>
		/// Maps each entity instance to a bit set indexed by attribute slot; boolean and
		/// non-boolean slots are numbered separately, so they need separate maps.
		/// </summary>
		private readonly Map m_BooleanLookup;
		private readonly Map m_ValueLookup;

		public QuestionReport(bool silent)
		{
			m_BooleanLookup = new HashMap();
			m_ValueLookup = new HashMap();
			m_Silent = silent;
		}

		public BackwardChainFlags GetFlags()
		{
			return BackwardChainFlags.RELEVANT;
		}

		public void StartBackwardChain(LocalEntityInstance instance)
		{
			m_Indent = 0;
			m_MarkedAttributes = 0;
			m_TraversedAttributes = 0;
			m_MarkedRelationships = 0;
			m_TraversedRelationships = 0;
		}

		public void EndBackwardChain()
		{
			m_BooleanLookup.Clear();
			m_ValueLookup.Clear();
		}

		public bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Relevance relevance)
		{
			// On a repeat visit the attribute is neither printed nor counted, and the depth is
			// left unchanged.
			if (!VisitAttributeInstance(instance, attr))
			{
				return false;
			}

			if (!m_Silent)
			{
				for (int a = 0; a < m_Indent; a++)
				{
					JavaSystem.Out.Print("  ");
				}

				// The attribute is evaluated only for this printout; in silent mode it is never
				// evaluated here.
				JavaSystem.Out.Println(attr.GetName() + " = " + attr.Evaluate(instance));
			}

			m_Indent++;
			m_TraversedAttributes++;
			return true;
		}

		public void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible)
		{
			m_Indent--;
		}

		public void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Relevance relevance)
		{
			// Marked attributes share the visit sets with entered ones, so an attribute entered
			// earlier in the chain is not counted again as marked.
			if (!VisitAttributeInstance(instance, attr))
			{
				return;
			}

			if (!m_Silent)
			{
				for (int a = 0; a < m_Indent; a++)
				{
					JavaSystem.Out.Print("  ");
				}

				JavaSystem.Out.Println(attr.GetName() + " = " + attr.Evaluate(instance));
			}

			m_MarkedAttributes++;
		}

		/// <summary>
		/// Creates the instance's bit set on first use, sized by the entity's boolean or value
		/// count, and returns true only on the first visit to a slot. For example, slot 4 returns
		/// true the first time and false on any later call in the same chain.
		/// </summary>
		private bool VisitAttributeInstance(LocalEntityInstance instance, LocalAttribute attr)
		{
			int slot = attr.GetSlot();
			LocalEntity entity = attr.GetLocalEntity();
			HaleyBitSet map;
			if (attr.GetValueType() == HaleyType.BOOLEAN)
			{
				map = (HaleyBitSet) m_BooleanLookup.Get(instance);
				if (map == null)
				{
					map = new HaleyBitSet(entity.GetBooleanCount());
					m_BooleanLookup.Put(instance, map);
				}
			}
			else
			{

				map = (HaleyBitSet) m_ValueLookup.Get(instance);
				if (map == null)
				{
					map = new HaleyBitSet(entity.GetValueCount());
					m_ValueLookup.Put(instance, map);
				}
		  }
		  if (!map.Get(slot))
		  {
			map.Set(slot);
			return true;
		  }
		  return false;
		}

		public bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Relevance expressionRelevance)
		{
			// Unlike attributes, relationships have no visit tracking, so each entry adds to the
			// count even if repeated.
			m_TraversedRelationships++;
			return true;
		}

		public void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible)
		{
		}

		public void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Expression[] subExpressions, bool invisible, Relevance expressionRelevance)
		{
			m_MarkedRelationships++;
		}

		public void MarkExpressionFailure(LocalEntityInstance instance)
		{
		}

		public int GetMarkedAttributes()
		{
			return m_MarkedAttributes;
		}

		public int GetMarkedRelationships()
		{
			return m_MarkedRelationships;
		}

		public int GetTraversedAttributes()
		{
			return m_TraversedAttributes;
		}

		public int GetTraversedRelationships()
		{
			return m_TraversedRelationships;
		}

		public bool EnterRelationshipInstanceItem(LocalEntityInstance instance,LocalEntityInstance target,LocalRelationship relationship,bool silent,bool invisible,Relevance relevance)
		{
			return true;
		}

		public void LeaveRelationshipInstanceItem(LocalEntityInstance instance,LocalEntityInstance target,LocalRelationship relationship,bool silent,bool invisible)
		{
		}

		public bool EnterExpression(ExpressionMarker expr, LocalEntityInstance instance, EvaluationContext evalContext, Relevance relevance)
		{
			return true;
		}

		public void LeaveExpression()
		{
		}
	}
}
