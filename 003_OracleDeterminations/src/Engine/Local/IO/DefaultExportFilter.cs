namespace Oracle.Determinations.Engine.Local.IO
{
   /// <summary>
   /// Default implementation of the <code>SessionExportFilter</code>. An attribute or relationship is only 
   /// accepted for export as session data if it has been set by the user.
   /// </summary>
   public sealed class DefaultExportFilter : SessionExportFilter
   {
      /// <summary>
      /// The instance to use.
      /// </summary>
      public static readonly SessionExportFilter INSTANCE = new DefaultExportFilter();

      private DefaultExportFilter()
      {
         // Hide default constructor.
      }

      /// <summary>
      /// Accepts or does not accept an attribute <code>EntityInstance</code> pair. Returns true if the attribute was 
      /// set by the user.
      /// </summary>
      public bool Accept( EntityInstance instance, RBAttr attr )
      {
         // Attributes are accepted only if the user set them on this instance.
         return attr.IsUserSet( instance );
      }

      /// <summary>
      /// Accepts or does not accept a rel <code>EntityInstance</code> pair. Returns true if the relationship was 
      /// set by the user.
      /// </summary>
      public bool Accept( EntityInstance instance, Relationship rel )
      {
         // Relationships are accepted under the same user-set rule as attributes.
         return rel.IsUserSet( instance );
      }

      /// <summary>
      /// Accept unless the child entity is inferred.
      /// </summary>
      public bool Accept(Oracle.Determinations.Engine.EntityInstance parentEI, Oracle.Determinations.Engine.Entity childEnt)
      {
          // Decides on the entity alone. The parent instance is ignored.
          return !childEnt.IsInferred();
      }

   }

}
