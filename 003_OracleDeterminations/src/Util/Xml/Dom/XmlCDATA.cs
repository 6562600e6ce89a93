using System.Xml;

namespace Oracle.Determinations.Util.Xml.Dom
{
	/// <summary>The XmlCDATA class defines a node that represents an XML CDATA block.</summary>
	public sealed class XmlCDATA : XmlNode
	{
		private readonly XmlCDataSection text;
		
		/// <summary>Initializes a new instance of the XmlCDATA class.</summary>
		/// <param name="ownerDoc">The owner xml document for this node.</param>
		/// <param name="n">The CDATA node to wrap.</param>
		internal XmlCDATA(XmlDocument ownerDoc, XmlCDataSection n) : base(ownerDoc, n)
		{
			text = n;
		}
		
		/// <summary>Gets the CDATA character data inside the tag.</summary>
		public string GetCDATA()
		{
			// Returns the text inside the CDATA section as it stands, without decoding it.
			return text.Value;
		}
	}
}
