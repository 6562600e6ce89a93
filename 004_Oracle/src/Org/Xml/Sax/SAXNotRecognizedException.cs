namespace Org.Xml.Sax
{
	/// <summary>
	/// Thrown for a feature or property name the reader does not know.
	/// </summary>
	public class SAXNotRecognizedException : SAXException
	{
		public SAXNotRecognizedException(string message)
			: base(message)
		{
		}
	}
}
