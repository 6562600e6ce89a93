namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;
    
    /// <summary>
    /// Defines the local entity scope in which expression terminals are executed.
    /// </summary>
    public sealed class EvaluationContext 
    {
        /// <summary>
        /// Current context's scoped entity instance.
        /// </summary>
        private readonly LocalEntityInstance m_ScopedInstance;

        /// <summary>
        /// Parent evaluation context (can be null).
        /// </summary>
        private readonly EvaluationContext m_Parent;
        
        /// <summary>Scope's id</summary>
        private readonly String m_ScopeId;

        /// <summary>
        /// Creates a new instance of this object with the
        /// provided state.
        /// </summary>
        /// <param name="parent">Parent context for the provided state.</param>
        /// <param name="scopeId">Scope id.</param>
        /// <param name="scopedInstance">Scoped instance.</param>
        public EvaluationContext(EvaluationContext parent, 
            String scopeId, 
            LocalEntityInstance scopedInstance)
        {
            m_Parent = parent;
            m_ScopeId = scopeId;
            m_ScopedInstance = scopedInstance;
        }
  
        /// <summary>
        /// Returns the entity in scope and existing in this context or one
        /// of its ancestors based on the provided scope identifier.
        /// </summary>
        /// <param name="scopeId">Scope identifier.</param>
        /// <returns>Instance (LocalEntityInstance or null if it doesn't exist).</returns>
        internal LocalEntityInstance GetScopeInstance(String scopeId)
        {
            // The global scope is resolved through the session, not through the context chain, so
            // it is available from any depth.
            if (LocalRulebase.IsGlobalScopeId(scopeId))
                return (LocalEntityInstance) m_ScopedInstance.GetSession().GetGlobalEntityInstance();

            // The innermost matching scope wins, so a nested scope with the same id hides an outer
            // one.
            if (m_ScopeId.Equals(scopeId))
                return m_ScopedInstance;
		
            if (m_Parent != null)
                return m_Parent.GetScopeInstance(scopeId);
            
            // Reaching the root without a match is an error, not a null result; call ContainsScope
            // first if the scope may be absent.
            throw new IllegalStateException("Scope id " + scopeId + " does not exist in declared scope");
        }

        /// <summary>
        /// Indicates if the provided scope exists in this context or
        /// any of its parents.
        /// </summary>
        /// <param name="scopeId">Scope identifier.</param>
        /// <returns>True if it exists and false otherwise.</returns>
        internal bool ContainsScope(String scopeId)
        {
            // Checks the same three sources as GetScopeInstance, so a true result means
            // GetScopeInstance will not throw.
            return m_ScopeId.Equals(scopeId) || LocalRulebase.IsGlobalScopeId(scopeId) || 
                (m_Parent != null && m_Parent.ContainsScope(scopeId));
        }

        /// <summary>
        /// See overriden version.
        /// </summary>
        /// <returns>String rendering of this context.</returns>
        public override string ToString()
        {
            return ("[Context " + m_ScopeId + ' ' + m_Parent + ']');
        }
    }

}
