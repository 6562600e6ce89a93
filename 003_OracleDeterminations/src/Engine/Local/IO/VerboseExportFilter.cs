namespace Oracle.Determinations.Engine.Local.IO {
    /// <summary>
    /// A session export filter that includes all traversed attributes and
    /// relationships.
    /// </summary>
    public sealed class VerboseExportFilter : SessionExportFilter {
        /// <summary>
        /// Stateless, so a single shared instance serves all callers.
        /// </summary>
        public static readonly SessionExportFilter INSTANCE = new VerboseExportFilter();

        /// <summary>
        /// Constructor.
        /// </summary>
        private VerboseExportFilter() {            
        }

        /// <summary>
        /// Accepts all traversed attributes.
        /// </summary>
        /// <param name="ei"></param>
        /// <param name="attr"></param>
        public bool Accept(EntityInstance ei, RBAttr attr) {
            // Accepting everything means exports include every traversed attribute, relationship
            // and entity without filtering.
            return true;
        }

        /// <summary>
        /// Accepts all traversed relationships.
        /// </summary>
        /// <param name="sourceEI"></param>
        /// <param name="rel"></param>
        public bool Accept(EntityInstance sourceEI, Relationship rel) {
            return true;
        }

        /// <summary>
        /// Accepts all traversed entities.
        /// </summary>
        /// <param name="parentEI"></param>
        /// <param name="childEnt"></param>
        public bool Accept(EntityInstance parentEI, Entity childEnt) {
            return true;
        }
    }
}
