namespace Org.Xml.Sax
{
	/// <summary>
	/// The attributes of one element (SAX2), by index or by qualified name. Lookups by a name
	/// that is not present return null.
	/// </summary>
	public interface Attributes
	{
		int GetLength();
		string GetQName(int index);
		string GetType(int index);
		string GetType(string qName);
		string GetValue(int index);
		string GetValue(string qName);
	}
}
