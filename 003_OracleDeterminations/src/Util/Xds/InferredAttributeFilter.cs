namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// The accept method accepts attributes which are not unknown and not inferred.
	/// This interface can be sent into XML exporter in order to generate XML with
	/// only those attributes which are not inferred.
	/// </summary>
	public sealed class InferredAttributeFilter : XDSExporterAttributeInstanceFilter
	{
		/// <summary>
		/// The accept method accepts attributes which are not unknown and not
		/// inferred.
		/// </summary>
		/// <param name="attribute">
		/// An attribute.
		/// </param>
		/// <returns>
		/// <c>true</c> if this filter accepts this attribute, <c>false</c>
		/// otherwise.
		/// </returns>
		public bool Accept(AttributeInstanceData attribute)
		{
			// Exports only values that are both known and not inferred, which is narrower than the
			// public-or-inferred filter.
			return !attribute.IsInferred() && !attribute.IsUnknown();
		}

		/// <summary>
		/// The accept method accepts relationships which are known and are not
		/// inferred.
		/// </summary>
		/// <param name="relationship">
		/// A relationship.
		/// </param>
		/// <returns>
		/// <c>true</c> if this filter accepts this relationship, <c>false</c>
		/// otherwise.
		/// </returns>
		public bool Accept(RelationshipInstanceData relationship)
		{
			return !relationship.IsUnknown() && !relationship.IsInferred()
				&& relationship.IsUserSet();
		}
	}
}
