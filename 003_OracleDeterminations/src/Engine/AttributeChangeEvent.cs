using System;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    using Oracle.Determinations.Masquerade.Util;
    /// <summary>
    /// An event that encapsulates the attribute change.
    /// </summary>
    public abstract class AttributeChangeEvent : EventObject
    {
        /// <summary>
        /// Instance on which the attribute change happened.
        /// </summary>
        protected internal readonly EntityInstance m_EntityInstance;
        /// <summary>
        /// Attribute on the entity instance whose value changed.
        /// </summary>
        protected internal readonly RBAttr m_Attribute;
        /// <summary>
        /// The object has a value if the attribute value was known, otherwise this value is null.
        /// </summary>
        protected internal readonly Object m_Value;
        /// <summary>
        /// True if the value was set by the caller.
        /// </summary>
        protected internal readonly bool m_UserSet;

        /// <summary>
        /// Constructs a decision report for the attribute whose value was set.
        /// </summary>
        public abstract DecisionReportNode GetDecisionReport();
        /// <summary>
        /// Constructs a decision based on the <c>flags</c> for the attribute whose value was set.
        /// </summary>
        /// <param name="flags">DecisionReportFlag : IF RELEVANT - will include only the relevant parts 
        /// of the decision. Default is set to ALL</param>
        [Obsolete("This method is deprecated", false)]
        public abstract DecisionReportNode GetDecisionReport(DecisionReportFlag flags);
        /// <summary>
        /// Constructs a decision based on the <c>options</c> for the attribute whose value was set.
        /// </summary>
        /// <param name="options">DecisionReportOptions</param>
        /// <returns>the decision report node</returns>
        public abstract DecisionReportNode GetDecisionReport(DecisionReportOptions options);
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The entity that fired the event event.</param>
        /// <param name="ei">The instance that changed.</param>
        /// <param name="attr">The attribute that changed.</param>
        /// <param name="value">The attribute's value.  For unknown values, use null as this will become Undetermined.</param>
        /// <param name="userSet">true if the attribute was set by the caller.</param>
        public AttributeChangeEvent(Object source, EntityInstance ei, RBAttr attr, Object value, bool userSet) 
            : base(source)
        {
            // No argument is checked here; a null instance marks an attribute that cannot be
            // reported, and a null value means unknown.
            this.m_EntityInstance = ei;
            this.m_Attribute = attr;
            this.m_Value = value;
            this.m_UserSet = userSet;
        }

        /// <summary>
        /// Returns the entity instance that is changing.
        /// </summary>
        public virtual EntityInstance GetEntityInstance()
        {
            return this.m_EntityInstance;
        }

        /// <summary>
        /// Returns the attribute that is changing.
        /// </summary>
        public virtual RBAttr GetAttribute()
        {
            return this.m_Attribute;
        }

        /// <summary>
        /// Determine of the value was set by the caller.
        /// </summary>
        public virtual bool IsUserSet()
        {
            return this.m_UserSet;
        }

        /// <summary>
        /// Retrieves the new value of the attribute. Given that the inference engine is dynamic in nature, the 
        /// value is not invariant, that is different calls may result in different values.
        /// <remarks>
        /// Remember that a null value signifies an unknown value.  This will typically occur if a caller erased the 
        /// attribute value, and no inferred value is known either.
        /// </remarks>
        /// </summary>
        /// <returns>the new value of the attribute, or null if this attribute is unknown.</returns>
        public virtual Object GetValue()
        {
            return this.m_Value;
        }
    }
}
