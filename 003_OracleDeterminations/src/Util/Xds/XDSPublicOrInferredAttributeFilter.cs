namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// The accept method accepts attributes which are not unknown and not
	/// schedule writer attributes (i.e., attributes with @). This interface can
	/// be sent into XML exporter in order to generate XML with only those
	/// attributes which are not meant for inference.
	/// </summary>
	public sealed class XDSPublicOrInferredAttributeFilter : XDSExporterAttributeInstanceFilter
	{
		/// <summary>
		/// The accept method accepts attributes which are not unknown and not
		/// schedule writer attributes (i.e., attributes with @).
		/// </summary>
		/// <param name="attribute">An attribute.</param>
		/// <returns>
		/// <c>true</c> if this filter accepts this attribute, <c>false</c>
		/// otherwise.
		/// </returns>
		public bool Accept(AttributeInstanceData attribute)
		{
			// Unknown values are never exported.
			if (attribute.IsUnknown())
			{
				return false;
			}

			// A value not marked inferred is always exported.
			if (!attribute.IsInferred())
			{
				// public attributes
				return true;
			}

			// inferred attributes - accept only internal - attributes.
			string name = attribute.GetName();
			// An inferred attribute is exported only if its name has no '@'.
			if (name.IndexOf('@') < 0)
			{
				// internal attributes
				return true;
			}

			return false;
		}

		/// <summary>
		/// The accept method accepts relationships which are known and are not
		/// inferred.
		/// </summary>
		/// <param name="relationship">A relationship.</param>
		/// <returns>
		/// <c>true</c> if this filter accepts this relationship, <c>false</c>
		/// otherwise.
		/// </returns>
		public bool Accept(RelationshipInstanceData relationship)
		{
			// A relationship is exported only when it is known, not inferred, and set by the user.
			return !relationship.IsUnknown() && !relationship.IsInferred()
				&& relationship.IsUserSet();
		}
	}
}
