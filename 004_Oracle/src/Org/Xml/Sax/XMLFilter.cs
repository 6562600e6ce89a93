/*
 * Declares an XMLReader that has a parent XMLReader, which can be set and read.
 */
namespace Org.Xml.Sax
{
	public interface XMLFilter : XMLReader
	{
		void SetParent(XMLReader parent);
		XMLReader GetParent();
	}
}
