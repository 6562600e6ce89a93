namespace Oracle.Determinations.Engine.Local.IO {
    
    
    /// <summary>
    /// Used during serialization to filter what is serialized. A SessionExportFilter can be
    /// installed on a LocalSession via the setExportFilter method. When this is installed,
    /// the accept methods here will be called, and can choose to filter out problematic
    /// data items that should not be part of serialization. Note a SessionExportFilter affects
    /// serialization of data items which can later be deserialized. It does not filter out
    /// modules or module-derived information. 
    /// </summary>
    public interface SessionExportFilter {
        
        /// <summary>
        /// Returning false leaves that attribute value out of the export. Each overload filters a
        /// different kind of item.
        /// </summary>
        bool Accept(EntityInstance ei, RBAttr attr);
        
        bool Accept(EntityInstance sourceEI, Relationship rel);
        
        /// <summary>
        /// Filters child entity instances of parentEI of the given entity type.
        /// </summary>
        bool Accept(EntityInstance parentEI, Entity childEnt);
    }
}
