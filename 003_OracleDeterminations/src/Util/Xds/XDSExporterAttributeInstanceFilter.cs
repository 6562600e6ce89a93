namespace Oracle.Determinations.Util.Xds {
    
    /// <summary>
    /// Filters individual attribute and relationship instances during export. Returning false drops
    /// that one item only.
    /// </summary>
    public interface XDSExporterAttributeInstanceFilter {
        
        /// <summary>
        /// Called before exporting each attribute instance.  Allows for suppression of
        /// specific attribute instances within an entity instance.
        /// </summary>
        /// <param name="attribute">Attribute instance to be exported.</param>
        ///  <returns>True to export result, false to suppress.</returns>
        bool Accept(AttributeInstanceData attribute);
        
        /// <summary>
        /// Called before exporting each relationship instance.  Allows for suppression of
        /// specific relationship instances within an entity instance.
        /// </summary>
        /// <param name="relationship">Relationship instance to be exported.</param>
        ///  <returns>True to export result, false to suppress.</returns>
        bool Accept(RelationshipInstanceData relationship);
    }
}
