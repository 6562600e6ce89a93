/*
 * Declares an obsolete-marked parser that accepts a Locale, an entity resolver, and DTD, document
 * and error handlers. It parses either an InputSource or a system id string.
 */
using System;

using Oracle.Determinations.Masquerade.Util;

namespace Org.Xml.Sax
{
	[Obsolete("This class is deprecated", false)]
	public interface Parser
	{
		void SetLocale(Locale locale);
		void SetEntityResolver(EntityResolver resolver);
		void SetDTDHandler(DTDHandler handler);
		void SetDocumentHandler(DocumentHandler handler);
		void SetErrorHandler(ErrorHandler handler);
		void Parse(InputSource source);
		void Parse(string systemId);
	}
}
