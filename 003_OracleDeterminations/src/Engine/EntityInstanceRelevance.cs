using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Describes a an entity instance relevance. 
    /// </summary>
	public sealed class EntityInstanceRelevance
	{
        private readonly EntityRelevance relevantEntity;
        private readonly EntityInstance entInst;
        private readonly HaleyBitSet relevantAttributes;
        private readonly HaleyBitSet relevantRelationships;

        /// <summary>
        /// The bit sets are sized from the entity relevance's slot counts. Attributes and
        /// relationships are mapped to bit positions through that same relevance object.
        /// </summary>
        internal EntityInstanceRelevance(EntityRelevance relevantEntity, EntityInstance entInst)
        {
            this.relevantEntity = relevantEntity;
            this.entInst = entInst;
            this.relevantAttributes = new HaleyBitSet(relevantEntity.GetAttributeSlotSize());
            this.relevantRelationships = new HaleyBitSet(relevantEntity.GetRelationshipSlotSize());
        }

        /// <summary>
        /// Returns the associated entity instance.
        /// </summary>
        public EntityInstance GetEntityInstance()
        {
            return entInst;
        }

        /// <summary>
        /// Returns true if the specified attribute is relevant in this model.
        /// Returns false otherwise.
        /// </summary>
        public bool IsAttributeRelevant(RBAttr attr)
		{
            // The slot is resolved through the shared EntityRelevance, so this instance must have
            // been built from the relevance that owns attr.
            int slot = relevantEntity.GetAttributeSlot(attr);

			return this.relevantAttributes.Get(slot);
		}

        /// <summary>
        /// Returns true if the specified relationship is relevant in this model.
        /// Returns false otherwise.
        /// </summary>
        public bool IsRelationshipRelevant(Relationship rel)
		{
            int slot = relevantEntity.GetRelationshipSlot(rel);

            return this.relevantRelationships.Get(slot);
		}

        /// <summary>
        /// Marks the specified attribute as relevant in this entity instance relevance. 
        /// </summary>
        public void SetAttributeRelevant(RBAttr attr)
        {
            int slot = relevantEntity.GetAttributeSlot(attr);

            // Marking is one-way: this class offers no way to clear a bit once it is set.
            this.relevantAttributes.Set(slot);
        }

        /// <summary>
        /// Marks the specified relationship as relevant in this entity instance.
        /// </summary>
        public void SetRelationshipRelevant(Relationship rel)
        {
            int slot = relevantEntity.GetRelationshipSlot(rel);

            this.relevantRelationships.Set(slot);
        }
    }
}
