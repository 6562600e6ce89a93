using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine {
    ///<summary>
    ///Collects the relevant attributes and relationships, per entity and entity instance.
    ///</summary>
    public sealed class RelevanceReport {
        /// <summary>
        /// Operated on one rulebase
        /// </summary>
        private readonly Rulebase rulebase;
        
        /// <summary>
        /// All the encountered entities
        /// </summary>
        private readonly ArrayList entities = new ArrayList();

        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="rulebase"></param>
        public RelevanceReport(Rulebase rulebase) {
            this.rulebase = rulebase;
        }


        ///<summary>
        ///Gets the <code>EntityRelevance</code> for an <code>Entity</code>
        ///</summary>
        ///<param name="ent"></param>
        ///<returns>Returns the <code>EntityRelevance</code> for an <code>Entity</code></returns>
        public EntityRelevance GetEntity(Entity ent) {
            // Slots index entities within one rulebase, so an entity from another rulebase could
            // land in the wrong slot.
            if (ent.GetRulebase() != this.rulebase)
                throw new IllegalArgumentException("Entity belongs to the wrong rulebase");

            int slot = ((LocalEntity)ent).GetSlot();

            // Slots past the end of the list are treated as absent rather than raising an index
            // error.
            if (slot >= entities.Size())
                return null;

            // Gaps filled by GetOrCreateEntity hold null, so this can also return null within
            // range.
            return (EntityRelevance)entities.Get(slot);
        }

        ///<summary>
        ///Returns null if this instance is not part of the relevance report.
        ///</summary>
        ///<param name="entInst"></param>
        ///<returns>Returns null if this instance is not part of the relevance report.</returns>
        public EntityInstanceRelevance GetEntityInstance(EntityInstance entInst) {
            EntityRelevance entity = GetEntity(entInst.GetEntity());
            if (entity != null)
                return entity.GetInstance(entInst);
            else
                return null;
        }

        /// <summary>
        /// Determines if Relationship is relevant in Relevance.
        /// </summary>
        /// <param name="entInst"></param>
        /// <param name="rel"></param>
        /// <returns>true if the relationship rel is relevant to the instance.</returns>
        public bool IsRelationshipRelevant(EntityInstance entInst, Relationship rel) {
            EntityInstanceRelevance entInstRelevance = GetEntityInstance(entInst);
            if (entInstRelevance == null)
                return false;

            return entInstRelevance.IsRelationshipRelevant(rel);
        }

        ///<summary>
        /// Determines if Attribute is relevant in Relevance.
        /// </summary>
        ///<param name="entInst"></param>
        /// <param name="attr"></param>
        /// <returns>true if the attribute rel is relevant to the instance.</returns>
        public bool IsAttributeRelevant(EntityInstance entInst, RBAttr attr) {
            EntityInstanceRelevance entInstRelevance = GetEntityInstance(entInst);
            if (entInstRelevance == null)
                return false;
            else
                return entInstRelevance.IsAttributeRelevant(attr);
        }

        /// <summary>
        /// A factory method that returns EntityRelevance of the entity parameter. If without previous existence,
        /// it will create a new one of type <code>EntityRelevance</code> first.
        /// </summary>
        /// <param name="ent">The entity to lookup in the Relevance tree</param>
        /// <returns>EntityRelevance</returns>
        public EntityRelevance GetOrCreateEntity(Entity ent) {
            EntityRelevance entRelevance = GetEntity(ent);
            if (entRelevance == null) {
                LocalEntity localEnt = (LocalEntity)ent;
                int slot = localEnt.GetSlot();
                // The list is padded with nulls up to the slot; for an empty list and slot 3, four
                // entries are added and slot 3 is then set.
                while (slot >= entities.Size())
                    entities.Add(null);

                entRelevance = new EntityRelevance(this, localEnt);
                entities.Set(slot, entRelevance);
            }
            return entRelevance;
        }
    }
}
