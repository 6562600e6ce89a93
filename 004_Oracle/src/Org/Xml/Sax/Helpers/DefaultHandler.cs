/*
 * Lets one object act as entity resolver and as DTD, content and error handler for a parse, so a
 * subclass overrides only the callbacks it cares about and inherits the rest.
 */
using System;

namespace Org.Xml.Sax.Helpers
{
	/// <summary>
	/// Default implementation of the SAX2 handler interfaces. Every callback does nothing, except
	/// FatalError, which rethrows; subclasses override only the events they need.
	/// </summary>
	public class DefaultHandler : EntityResolver, DTDHandler, ContentHandler, ErrorHandler
	{
		public virtual InputSource ResolveEntity(String publicId, String systemId)
		{
			// Null means no substitute input is supplied for the entity.
			return null;
		}

		public virtual void NotationDecl(String name, String publicId, String systemId)
		{
		}

		public virtual void UnparsedEntityDecl(String name, String publicId, String systemId, String notationName)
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

		public virtual void StartPrefixMapping(String prefix, String uri)
		{
		}

		public virtual void EndPrefixMapping(String prefix)
		{
		}

		public virtual void StartElement(String uri, String localName, String qName, Attributes attributes)
		{
		}

		public virtual void EndElement(String uri, String localName, String qName)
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

		public virtual void SkippedEntity(String name)
		{
		}

		public virtual void Warning(SAXParseException e)
		{
		}

		/// <summary>
		/// Recoverable errors are discarded here, so they stop nothing unless a subclass throws.
		/// </summary>
		public virtual void Error(SAXParseException e)
		{
		}

		public virtual void FatalError(SAXParseException e)
		{
			// The exception leaves this method, so the call that reported it is interrupted unless
			// that call catches it.
			throw e;
		}
	}
}
