/*
 * Declares a parser configured by named boolean features and named object properties. Its entity
 * resolver, DTD handler, content handler and error handler can each be set and read. Parse accepts
 * an InputSource, a System.Xml.XmlReader or a system id string.
 */
namespace Org.Xml.Sax
{
	public interface XMLReader
	{
		bool GetFeature(string name);
		void SetFeature(string name, bool value);
		object GetProperty(string name);
		void SetProperty(string name, object value);
		void SetEntityResolver(EntityResolver resolver);
		EntityResolver GetEntityResolver();
		void SetDTDHandler(DTDHandler handler);
		DTDHandler GetDTDHandler();
		void SetContentHandler(ContentHandler handler);
		ContentHandler GetContentHandler();
		void SetErrorHandler(ErrorHandler handler);
		ErrorHandler GetErrorHandler();
		void Parse(InputSource input);
		void Parse(System.Xml.XmlReader reader);
		void Parse(string systemId);
	}
}
