namespace Oracle.Determinations.Util.Xml.Dom
{

	/// <summary>
	/// Thin wrapper around XML attribute nodes.
	/// </summary>
	public sealed class XmlAttribute
	{
		/// <summary>
		/// Wraps an existing DOM attribute; every getter reads the live node.
		/// </summary>
		internal XmlAttribute(System.Xml.XmlAttribute attr)
		{
			this.attr = attr;
		}

		/// <summary>
		/// Returns the fully qualified name of this attribute.
		/// </summary>
		public string GetName()
		{
			return attr.Name;
		}

		/// <summary>
		/// Returns the value of the attribute.
		/// </summary>
		public string GetValue()
		{
			return attr.Value;
		}

		/// <summary>
		/// Returns the local part of the qualified name of this node.
		/// </summary>
		public string GetLocalName()
		{
			return attr.LocalName;
		}

		private readonly System.Xml.XmlAttribute attr;
	}
}
