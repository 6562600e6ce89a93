using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// This class is the instance of the Entity class specific to a particualr Session.
    /// 
    /// DOCUMENTED
    /// </summary>
    public interface EntityInstance
    {
        /// <summary>
        /// Get the entity.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>this instance's entity</returns>
        Entity GetEntity();

        /// <summary>
        /// Get the identifier for this Session.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>the session identifier</returns>
        int GetIdentifier();

        /// <summary>
        /// Get the name for this entity instance.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <returns>the name</returns>
        string GetName();

        /// <summary>
        /// Set the name of this entity instance.
        /// 
        /// DOCUMENTED
        /// </summary>
        /// <param name="name">the new name</param>
        void SetName(string name);

        /// <summary>
        /// This method returns if the EntityInstance has been auto-created. This value
        /// is never saved, because this value is only relevant during a particular invocation of 
        /// buildDecisionReport.
        /// </summary>
        bool IsHypothetical();

        /// <summary>
        /// Get the session that this entity instance is associated with.
        /// 
        /// DOCUMENTED
        /// </summary>
        Session GetSession();

        /// <summary>
        /// Returns the number of attributes of the entity to which this instance belongs 
        /// that do not have single or multiple bindings. For example, if E is an entity with 
        /// two binary attributes A and B, and E has a single binding, #1, then if the rulebase specified 
        /// an A yielding rule or causal order for #1 or for Any E, getUserSetCount returns 0 
        /// if B has not been set, or 1 if B has been set in the session.
        /// </summary>
        int GetUserSetCount();

        /// <summary>
        /// Returns the number of Boolean and Temporal attributes for an entity instance that have
        /// known boolean values (true or false)
        /// </summary>
        int GetKnownBooleanValueCount();

        /// <summary>
        /// Returns the number of attributes that have
        /// known values (true or false)
        /// </summary>
        int GetKnownValueCount();

        // Related to hypothetical entity generation.  These are methods of EntityInstance because we can't
        // do this via sessions (we have partial generation), and the flags are irrelevant to the Rulebase
        // (so of EntityInterface).

        /// <summary>
        /// Mark this instance as fully or incompletely generated, for the given entity.
        /// </summary>
        /// <param name="complete">true iff this entity instance is fully generated.</param>
        /// <param name="entity">the entity for which complete generation is to be updated.</param>
        void MarkContainmentComplete(bool complete, Entity entity);

        /// <summary>
        /// Returns true iff this entity instance is fully generated, for a given entity.
        /// </summary>
        /// <param name="entity">the entity for which complete generation is to be checked.</param>
        /// <returns>true of this instance is fully generated, for the given entity.</returns>
        bool IsContainmentComplete(Entity entity);

        /// <summary>
        /// Given a containment relationship in which instance is a target, return the instance that is the container at
        /// the start of the designated time slice.
        /// </summary>
        /// <returns>The containing entity instance, or null if no other entity instance is the container.</returns>
        EntityInstance GetContainingEntityInstance();


        // relevant only if entity is a Containement relationship

        /// <summary>
        /// Give a containment relationship in which this instance is the container, returns the instances
        /// that are targets, at the start of the designated time slice.
        /// </summary>
        /// <param name="entity">the entity whose containment relationship is of interest.</param>
        /// <return> the list of targets</return>
        List GetChildren(Entity entity);
    }
}
