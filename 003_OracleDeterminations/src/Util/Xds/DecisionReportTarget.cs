using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Util.Xds {
    /// <summary>
    /// Defines a target of a decision report, which is either an
    /// attribute (with an expression of perhaps indeterminate value),
    /// or a relationship.
    /// </summary>
    public sealed class DecisionReportTarget {
        public const string ATTRIBUTE_TARGET = "attribute";
        public const string RELATIONSHIP_TARGET = "relationship";

        private readonly string targetType;
        private readonly string relationshipId;
        private readonly string attributeId;

        /// <summary>
        /// Only output information about traversed relationships and
        /// relevant attributes.
        /// </summary>
        private bool relevantOnly;

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="targetId">relationship or attribute identifier.</param>
        /// <param name="targetTypeParam">relationship or attribute.</param>
        public DecisionReportTarget(string targetId, string targetTypeParam) {
            // Comparison is exact and case-sensitive; a null type throws NullReferenceException
            // before the check.
            if (targetTypeParam.Equals(ATTRIBUTE_TARGET)) {
                this.targetType = ATTRIBUTE_TARGET;
                // Exactly one of attributeId and relationshipId is set, and the other is always
                // null.
                this.attributeId = targetId;
                this.relationshipId = null;
            } else if (targetTypeParam.Equals(RELATIONSHIP_TARGET)) {
                this.targetType = RELATIONSHIP_TARGET;
                this.attributeId = null;
                this.relationshipId = targetId;
            } else {
                // Any other value is rejected, so targetType is always one of the two constants.
                throw new IllegalArgumentException("Invalid target type '" + targetTypeParam +
                                                    "' - expected either 'attribute' or 'relationship'.");
            }
        }

        /// <summary>
        /// If it only reports relevant attributes.
        /// </summary>
        /// <returns>returns reportRelevantOnly.</returns>
        public bool IsRelevantOnly() {
            // Defaults to false until SetRelevantOnly is called.
            return this.relevantOnly;
        }

        /// <summary>
        /// Sets whether or not to report relevant only attribuets.
        /// </summary>
        /// <param name="relevantOnly"></param>
        public void SetRelevantOnly(bool relevantOnly) {
            this.relevantOnly = relevantOnly;
        }


        /// <summary>
        /// Returns the type of target, which is one of
        /// ATTRIBUTE_TARGET or RELATIONSHIP_TARGET.
        /// </summary>
        /// <returns>the targetType.</returns>
        public string GetTargetType() {
            return targetType;
        }

        /// <summary>
        /// Gets the attributeId property.
        /// </summary>
        public string GetAttributeId() {
            return this.attributeId;
        }

        /// <summary>
        /// Gets the relationshipId property.
        /// </summary>
        public string GetRelationshipId() {
            return this.relationshipId;
        }
    }
}
