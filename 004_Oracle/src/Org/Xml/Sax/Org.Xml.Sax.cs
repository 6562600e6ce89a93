using System;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;


namespace Org.Xml.Sax
{
	///<summary>
	/// Thrown to indicate that the requested method is not available in the current version of
	/// .Net XML.
	///<para>
	/// One of the basic design decisions in SAX2 was the ability for applications to specify the
	/// "state" of the parser.  State information includes configuration information such as
	/// validation, and predefined save keys such as the LexicalHandler.
	///</para>
	/// Unfortunately, the .Net 2.0 XmlReader does not provide full access to all options.
	///</summary>
	/// <see cref="XMLReader.GetFeature(string)"/>
	/// <see cref="XMLReader.SetFeature(string,bool)"/>
	/// <see cref="SAXException"/>
	public class SAXNotSupportedException : SAXException
	{
		public SAXNotSupportedException()
		{
		}

		public SAXNotSupportedException(String message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Default implementation of the SAX1 handler interfaces. Every callback does nothing, so
	/// subclasses override only the events they need.
	/// </summary>
	[Obsolete("This class is deprecated", false)]
	public class HandlerBase : EntityResolver, DTDHandler, DocumentHandler, ErrorHandler
	{
		/// <summary>
		/// Returning null leaves entity resolution to the parser.
		/// </summary>
		public virtual InputSource ResolveEntity(String publicId, String systemId)
		{
			return null;
		}
		public virtual void NotationDecl(String name, String publicId, String systemId)
		{
		}
		public virtual void UnparsedEntityDecl(String name, String publicId,
											   String systemId, String notationName)
		{
		}
		public virtual void SetDocumentLocator(Locator locator)
		{
		}
		public virtual void StartDocument()
		{
		}
		public virtual void EndDocument()
		{
		}
		public virtual void StartElement(String name, AttributeList attributes)
		{
		}
		public virtual void EndElement(String name)
		{
		}
		public virtual void Characters(char[] ch, int start, int length)
		{
		}
		public virtual void IgnorableWhitespace(char[] ch, int start, int length)
		{
		}
		public virtual void ProcessingInstruction(String target, String data)
		{
		}
		/// <summary>
		/// Warnings and recoverable errors are ignored unless overridden.
		/// </summary>
		public virtual void Warning(SAXParseException e)
		{
		}
		public virtual void Error(SAXParseException e)
		{
		}
		/// <summary>
		/// Fatal errors are rethrown so parsing stops. Note that throw e replaces the exception's
		/// stack trace with this frame's.
		/// </summary>
		public virtual void FatalError(SAXParseException e)
		{
			throw e;
		}
	}
}
