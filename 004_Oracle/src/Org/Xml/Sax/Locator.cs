/*
 * Declares a position source that gives public and system ids plus a line and a column.
 */
namespace Org.Xml.Sax
{
	public interface Locator
	{
		string GetPublicId();
		string GetSystemId();
		int GetLineNumber();
		int GetColumnNumber();
	}
}
