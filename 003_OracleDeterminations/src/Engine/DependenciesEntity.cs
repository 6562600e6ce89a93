/*
 * Records which attributes and relationships of one entity are relevant, as bits set by
 * SetRelevant and tested by IsRelevant. Value and boolean attributes share one bit set, with the
 * boolean bits placed after all the value bits. Relationships use their own slot within the entity
 * as the bit index.
 */
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Util;

namespace Oracle.Determinations.Engine
{
	/// <summary> Holds the dependencies information for a goal-orientated pass.</summary>
	sealed class DependenciesEntity
	{
		private readonly LocalEntity entity;
		private readonly HaleyBitSet relevantAttributes;
		private readonly HaleyBitSet relevantRelationships;

		internal DependenciesEntity(LocalEntity entity)
		{
			this.entity = entity;
			// The size is the sum of both attribute counts. GetSlot fills it with value slots
			// first and boolean slots after them.
			relevantAttributes = new HaleyBitSet(entity.GetBooleanCount() + entity.GetValueCount());
			relevantRelationships = new HaleyBitSet(entity.GetRelationshipCount());
		}

		internal bool IsRelevant(RBAttr attr)
		{
			return relevantAttributes.Get(GetSlot(attr));
		}

		internal bool IsRelevant(Relationship rel)
		{
			return relevantRelationships.Get(((LocalRelationship)rel).GetSlotInEntity());
		}

		internal void SetRelevant(RBAttr attr)
		{
			relevantAttributes.Set(GetSlot(attr));
		}

		internal void SetRelevant(Relationship rel)
		{
			relevantRelationships.Set(((LocalRelationship)rel).GetSlotInEntity());
		}

		/// <summary>
		/// Boolean attributes are offset by GetValueCount. Example: 3 booleans, 4 values, boolean
		/// slot 2 maps to bit 6.
		/// </summary>
		private int GetSlot(RBAttr attr)
		{
			LocalAttribute lAttr = (LocalAttribute)attr;
			return lAttr.GetSlot() + (lAttr.GetValueType() == HaleyType.BOOLEAN ? entity.GetValueCount() : 0);
		}
	}
}
