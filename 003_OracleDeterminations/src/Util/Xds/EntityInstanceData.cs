using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;

using Oracle.Determinations.Util;

namespace Oracle.Determinations.Util.Xds
{

    /// <summary>Data Store (XDS) entity instance.
    /// <p>
    /// Each instance of a concrete entity has exactly one
    /// instance of each of its atomic attributes.
    /// Thus the entity's attributes are attributes of the
    /// instance.
    /// Intermediate attributes are computed as a function of
    /// atomic attributes and other computable data.
    /// It is therefore possible to have an instance in memory
    /// while other instances of the same entity have not
    /// yet been loaded.
    /// <br/>
    /// <u>Implementation warning:</u> This class currently uses the identity
    /// (and hence hash code) of the other instances to which it
    /// is related in order to create a unique map.
    /// This could result in memory leaks because the other
    /// instances are held by their identity by this instance
    /// and unless the other instance is cleaned up and removed
    /// from all maps then it cannot be garbage collected.
    /// </p>
    /// 
    /// </summary>
    /// <seealso cref="AttributeInstanceData">
    /// </seealso>
    public sealed class EntityInstanceData : Serializable
    {
        /**Set of instances of all kinds of entity. **/
        private EntityInstanceSetData m_EntityInstanceSet;

        /**All the attribute instances for this entity instance. **/
        private readonly Map m_AttributeInstances;

        /**All the relationship instances for this entity instance. **/
        private readonly Map m_RelationshipInstances;

        /**Label used to identify this instance. **/
        private String m_InstanceLabel;

        /**
           * Construct an entity instance with the given label.
           * @param entInstSetData cannot be null
           * @param containmentParentInst the entity instance that immediately holds
           *   this instance; can be null
           * @param label instance's label; cannot be null
           */
        internal EntityInstanceData(EntityInstanceSetData entInstSetData,
                                      EntityInstanceData containmentParentInst,
                                      String label)
        {
            // The label is required because GetHashCode uses it and would throw on null.
            if (label == null) throw new IllegalArgumentException("Entity instance label cannot be null");
            if (entInstSetData == null) throw new IllegalArgumentException("Entity instance set cannot be null");
            m_EntityInstanceSet = entInstSetData;
            // Keys are attribute names, so a name appears at most once and the same
            // AttributeInstanceData is always returned for it.
            m_AttributeInstances = new HashMap();
            m_RelationshipInstances = new HashMap();
            m_InstanceLabel = label;
        }


        //=================================================

        /**  Read-only access to attribute instances.
                * @return Collection of AttributeInstanceData; never null
                */
        public Collection GetAttributeInstances()
        {
            // The view reflects later additions, but callers cannot add or remove entries through
            // it.
            return Collections.UnmodifiableCollection(m_AttributeInstances.Values());
        }

        /**
           * Read/write access to attribute instances. If the instance does not
           * already exist, it is created automatically.
           * @param attrName name of the attribute
           * @return the requested instance data; never null
           */
        public AttributeInstanceData GetAttributeInstance(String attrName)
        {
            AttributeInstanceData value = (AttributeInstanceData)m_AttributeInstances.Get(attrName);
            // Creating missing entries on read means a simple lookup grows the map; callers that
            // only want to check for an attribute should use GetAttributeInstances.
            if (value == null)
            {
                value = new AttributeInstanceData(this, attrName);
                m_AttributeInstances.Put(attrName, value);
            }
            return value;
        }

        /**
           * Read-only access to relationship instances.
           * @return Collection of RelationshipInstanceData; never null
           */
        public Collection GetRelationshipInstances()
        {
            return Collections.UnmodifiableCollection(m_RelationshipInstances.Values());
        }

        /**
           * Read/write access to relationship instances. If the instance does not
           *  already exist, it is created automatically.
           * @param relName name of the relationship
           * @return the instance
           */
        public RelationshipInstanceData GetRelationshipInstance(String relName)
        {
            RelationshipInstanceData value = (RelationshipInstanceData)m_RelationshipInstances.Get(relName);
            if (value == null)
            {
                // Created on first request in the same way as attribute instances, so every
                // relationship name asked for gets an entry.
                value = new RelationshipInstanceData(this, relName);
                m_RelationshipInstances.Put(relName, value);
            }
            return value;
        }

        /**
                * Get the set to which this instance belongs.
                * @return EntityInstanceSetData; may be null if this is a
                *  detached instance
                * @see #IsDetached()
                */
        public EntityInstanceSetData GetEntityInstanceSet()
        {
            return m_EntityInstanceSet;
        }

        /**
           * This instance's label.
           * @return the label for this instance
           */
        public String GetInstanceLabel()
        {
            return m_InstanceLabel;
        }

        /**
           * Test whether this instance belongs to a set or not.
           * Typically, detached instances will exist if they relate to
           * instances that are pruned away because of criteria that
           * exclude them from the set.
           * @return true if this instance is not in a set,
           *  false otherwise
           * @see #GetEntityInstanceSet()
           */
        public bool IsDetached()
        {
            // The constructor rejects a null set and nothing shown ever clears it, so from this
            // code alone this is false.
            return m_EntityInstanceSet == null;
        }

        //=================================================

        /**
           * Hash code based on the instance label.
           * @return hash code value
           */
        public override int GetHashCode()
        {
            // Two instances with the same label share a hash code; Equals is not overridden, so
            // map lookups still compare by identity.
            return m_InstanceLabel.GetHashCode();
        }

        /**
         * property accessor for attribute instances
         */
        public Oracle.Determinations.Masquerade.Util.Collection AttributeInstances
        {
            get
            {
                return GetAttributeInstances();
            }

        }
        /**
         * property accessor for relationship instances
         */
        public Oracle.Determinations.Masquerade.Util.Collection RelationshipInstances
        {
            get
            {
                return GetRelationshipInstances();
            }

        }
        /**
         * property accessor for entity instance set data
         */
        public EntityInstanceSetData EntityInstanceSet
        {
            get
            {
                return GetEntityInstanceSet();
            }

        }
        /**
         * property accessor for instance label
         */
        public System.String InstanceLabel
        {
            get
            {
                return GetInstanceLabel();
            }

        }

        /// <summary>
        /// property accessor for detached state.
        /// </summary>
        public bool Detached
        {
            get { return IsDetached(); }
        }

        //=================================================
    }

}
