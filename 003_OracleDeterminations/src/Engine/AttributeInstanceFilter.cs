namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// A filter for attributes that only applies to some attribute instances.
    /// The DecisionReportFilter does not provide instance information.  This filter is used
    /// by clients of the Decision Reports system to perform filtering based on instance information.
    /// </summary>
    public interface AttributeInstanceFilter
    {
        /// <summary>
        /// Determines whether the DecisionReportFilter will handle this attribute.
        /// </summary>
        /// <param name="entityInstance">The EntityInstance to which the attribute belongs.</param>
        /// <param name="attribute">The specified attribute for this entity instance.</param>
        /// <returns>true if the DecisionReportFilter will handle this entity instance</returns>
        bool Accept(EntityInstance entityInstance, RBAttr attribute);
    }
}
