namespace Oracle.Determinations.Util.Xds
{
    /// <summary>
    /// Default export filter: keeps only attributes that are known and not inferred, and
    /// relationships the user set.
    /// </summary>
    public sealed class DefaultXDSExportFilter : XDSExporterAttributeInstanceFilter
    {

        public static readonly DefaultXDSExportFilter INSTANCE = new DefaultXDSExportFilter();

        private DefaultXDSExportFilter()
        {
        }

        public bool Accept(AttributeInstanceData attrInst)
        {
            return !attrInst.IsUnknown() && !attrInst.IsInferred();
        }

        public bool Accept(RelationshipInstanceData relInst)
        {
            return relInst.IsUserSet();
        }
    }
}
