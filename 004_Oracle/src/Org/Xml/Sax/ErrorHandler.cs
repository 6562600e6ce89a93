/*
 * Declares three callbacks, for warnings, errors and fatal errors, and each receives a
 * SAXParseException.
 */
namespace Org.Xml.Sax
{
	public interface ErrorHandler
	{
		void Warning(SAXParseException exception);
		void Error(SAXParseException exception);
		void FatalError(SAXParseException exception);
	}
}
