using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine {
    /// <summary>
    /// Relevance information for a given entity.
    /// </summary>
    public sealed class EntityRelevance {

        private readonly RelevanceReport report;
        private readonly LocalEntity entity;
        /// <summary>
        /// Indexed by entity instance identifier; slots with no relevance information hold null.
        /// </summary>
        private readonly ArrayList entInsts = new ArrayList();

        protected internal EntityRelevance(RelevanceReport report, LocalEntity entity) {
            this.report = report;
            this.entity = entity;
        }

        public RelevanceReport GetReport() {
            return report;
        }

        public Entity GetEntity() {
            return entity;
        }

        /// <summary>
        /// Returns the instance relevance for the given entity instance, or null if there is no
        /// relevance information for it. Throws an exception if the entity instance is not an instance
        /// of the entity of this object.
        /// </summary>
        /// <param name="entInst"> entity instance </param>
        public EntityInstanceRelevance GetInstance(EntityInstance entInst) {
            // Instances of other entities are rejected by reference comparison with this entity.
            if (entInst.GetEntity() != entity) throw new IllegalArgumentException("Entity instance is not an instance of '" + entity.GetName() + "'");
            int index = entInst.GetIdentifier();
            // Identifiers past the end of the list mean no information has been recorded yet, not
            // an error.
            if (index >= entInsts.Size()) return null;
            return (EntityInstanceRelevance)entInsts.Get(index);
        }

        /// <summary>
        /// Similar to GetInstance(EntityInstance), but if the relevance information for
        /// the instance does not exist, it will be created.
        /// </summary>
        /// <param name="entInst"> entity instance </param>
        public EntityInstanceRelevance GetOrCreateInstance(EntityInstance entInst) {
            EntityInstanceRelevance result = GetInstance(entInst);
            if (null == result) {
                // The list is padded with nulls up to the identifier. For example, identifier 5 on
                // an empty list adds six nulls, then slot 5 is set.
                int index = entInst.GetIdentifier();
                while (index >= entInsts.Size()) entInsts.Add(null);
                result = new EntityInstanceRelevance(this, entInst);
                entInsts.Set(index, result);
            }
            return result;
        }

        /// <summary>
        /// Returns the number of attribute slots (for both boolean and value attrs) in
        /// an entity instance relevance for this entity
        /// </summary>
        internal int GetAttributeSlotSize() {
            return entity.GetBooleanCount() + entity.GetValueCount();
        }

        /// <summary>
        /// Returns the attribute slot in an entity instance relevance for the given attr.
        /// </summary>
        /// <param name="attr"> value or boolean attribute </param>
        internal int GetAttributeSlot(RBAttr attr) {
            int result = ((LocalAttribute)attr).GetSlot();
            // Value attributes take slots 0 to valueCount-1, and boolean attributes come after
            // them. For example, with 3 value attributes, boolean slot 1 maps to 4.
            if (attr.GetValueType() == HaleyType.BOOLEAN) result += entity.GetValueCount();
            return result;
        }

        internal int GetRelationshipSlotSize() {
            return entity.GetRelationshipCount();
        }

        internal int GetRelationshipSlot(Relationship rel) {
            // Only relationships whose source is this entity have a slot here.
            if (rel.GetSourceEntity() != entity) throw new IllegalArgumentException("Relationship '" + rel.GetName() + "' does not belong to entity '" + entity.GetName() + "'");
            return ((LocalRelationship)rel).GetSlotInEntity();
        }
    }
}
