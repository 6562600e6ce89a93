using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// The Entity class in Haley gives users the capabilty to associate one or more sets of attributes with an 
    /// entity.  
    /// This allowes the user to represent more complex problems in a much simpler manner.
    /// 
    /// DOCUMENTED
    /// </summary>
    public interface Entity
    {
        /// <summary>
        /// Retrieves the rulebase that this entity belongs to.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>this entities rulebase</returns>
        Rulebase GetRulebase();

        /// <summary>
        /// Retrieves the name of this entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns> this entities name</returns>
        string GetName();

        /// <returns> this entities attributes</returns>
        /// <summary>
        /// Retrieves the list of attributes that this entity contains.
        /// 
        /// DOCUMENTED
        /// </summary>
        List GetAttributes();

        /// <summary>
        /// Retrieves the attribute count that this entity contains.
        /// 
        /// DOCUMENTED
        /// </summary>
        int GetAttributeCount();

        /// <summary>
        /// Retrieves a specific attribute that this entity contains.
        /// 
        /// DOCUMENTED
        /// </summary>
        RBAttr GetAttribute(string name);

        /// <summary>
        /// Retrieves the list of orders that are children of this entity. This list
        /// can also be obtained by calling entity.getRelationships() because orders and
        /// relationships are both sublasses of relationships.
        /// 
        /// DOCUMENTED
        /// </summary>
        List GetOrders();

   	    /// <summary>
        /// Returns the order count that this entity contains.
        /// </summary>
        /// <returns>the order count</returns>
        int GetOrderCount();

        /// <summary>
        /// Retrieves a specific order that is a child of this entity. 
        /// This order can also be obtained via entity.getRelationship(name) because
        /// orders and realtionship are both subclasses of relationship.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="name">the name of the desired order</param>
        /// <returns>the desired order</returns> 
        Order GetOrder(string name);

        /// <summary>
        /// Returns the identifying attribute.
        /// </summary>
        /// <returns>the identifying attribute</returns>
        RBAttr GetIdentifyingAttribute();

        /// <summary>
        /// Retrieves whether this is a important global entity. Partner and Item
        /// are examples of global entities. Available bindings of global entities are
        /// not returned in the decision reports.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>whether this is a global entity</returns>
        bool IsGlobal();

        /// <summary>
        /// Retrieves whether this entity is an inferred entity. Entities can either be 
        /// enumerated by the user or automatically inferred by Haley using default bindings. 
        /// If an entity is set to automatically infer it instances, then it is an infer entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>whether this entity is an inferred entity</returns>
        bool IsInferred();

        /// <summary>
        /// Retrieves the InferencingType. The inferencing type specifies whether this
        /// entity can be auto-created and how and when.
        /// </summary>
        InferencingType GetInferencingType();

        /// <summary>
        /// Retrieves the instance of this entity for the given Session.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="session">the session of interest</param>
        EntityInstance GetEntityInstance(Session session);

        /// <summary>
        /// Retrieves the specified instance of this entity with the given identifier for the given Session.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="session">the session of interest</param>
        /// <param name="identifier">the id of the desired instance</param>
        EntityInstance GetEntityInstance(Session session, int identifier);

        /// <summary>
        /// Retrieves the specified instance of this entity with the given name for the given Session.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="session">the session of interest</param>
        /// <param name="name">the name of the desired instance</param>
        EntityInstance GetEntityInstance(Session session, string name);

        /// <summary>
        /// Retrieves an enumerated list of all the instances of this entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        ///<param name="session">the session that the desired instances belong to</param>
        /// <returns>The session's entity instances</returns>
        List GetEntityInstances(Session session);

        /// <summary>
        /// Returns the list of relationships for this entity. This list
        /// will contain the orders for this entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>the list of relationshps for this entity</returns>
        List GetRelationships();

        /// <summary>
        /// Returns the specified relationshps for this entity. This list
        /// can also be obtained via entity.getOrder( name ) if the desired relationship
        /// is an order.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="name">the name of the desired realtionship</param>
        /// <returns>the desired relationship</returns> 
        Relationship GetRelationship(string name);

        /// <summary>
        /// Returns the relationship count that this entity contains.
        /// </summary>
        /// <returns>the relationship count</returns>
        int GetRelationshipCount();

        /// <summary>
        /// Gets the property (if any) for the given property key. If a property exists,
        /// it is returned. If no value property is supplied, the default value is
        /// returned.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="key">The key of the property</param>
        /// <param name="defaultValue">the default value to use if the property does not exist</param>
        /// <returns>the value of the requested property</returns>
        string GetPropertyValue(string key, string defaultValue);

        /// <summary>
        /// Gets the property (if any) for the key. If the property exists , it is returned. If not, null is returned.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="key">The key of the property</param>
        /// <returns>the value of the requested property. if no property exists for the key then null is returned</returns>
        string GetPropertyValue(string key);

        /// <summary>
        /// Returns a Map containing all the name-value pairs (StringProperties) for this
        /// entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>the map of the collection of properties</returns>
        Map GetProperties();

        /// <summary>
        /// Gets the text attribute for this entity.
        /// </summary>
        /// <returns> this entitie's text attribute </returns>
        string GetText();

        /// <summary>
        /// Returns the parent entity for this entity.
        /// </summary>
        Entity GetParentEntity();

        /// <summary>
        /// Returns the entities that are children of this entity.
        /// </summary>
        List GetChildEntities();

        /// <summary>
        /// Returns the containment relationship.
        /// </summary>
        Relationship GetContainingRelationship();

        /// <summary>
        /// Returns the list of relationships for this entity that are containment relationships.
        /// </summary>
        List GetChildContainmentRelationships();
    }
}
