using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// The DecisionReportFilter interface needs to be implemented by clients who wish to 
    /// filter out specific attribute within a decision report. It is up to the
    /// client to decide how to filter the results.
    /// 
    /// Clients who implement this interface can choose to mark any attribute or
    /// relationship as silent or invisible.  Overriding a base attribute (as opposed to setting
    /// a user value) is implemented as a silent inference.  Clients who prevent overrides by marking
    /// attributes as silent will thus realize increased performance.
    /// 
    /// <para>
    /// DOCUMENTED
    /// </para>
    /// </summary>
    public interface DecisionReportFilter : EventListener, Serializable
    {
        /// <summary>
        /// Determines the filtering result for the given attribute.
        /// </summary>
        /// <param name="instance">Entity instance that may be filtered for this attribute.</param>
        /// <param name="attr">Attribute that may be filtered.</param>
        /// <returns>the attribute's current filteration status.</returns>
        DecisionReportFilterResult GetAttributeFilter(EntityInstance instance, RBAttr attr);

        /// <summary>
        /// Determines the filtering result for the given relationship.
        /// </summary>
        /// <param name="instance">Entity instance that may be filtered for this relationship.</param>
        /// <param name="attr">Relationship that may be filtered.</param>
        /// <returns>the relationship's current filteration status.</returns>
        DecisionReportFilterResult GetRelationshipFilter(EntityInstance instance, Relationship attr);
    }
}
