namespace Org.Xml.Sax
{
	/// <summary>
	/// Receives notation and unparsed entity declarations.
	/// </summary>
	public interface DTDHandler
	{
		void NotationDecl(string name, string publicId, string systemId);
		void UnparsedEntityDecl(string name, string publicId, string systemId, string notationName);
	}
}
