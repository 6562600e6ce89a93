namespace Org.Xml.Sax.Ext
{
	/// <summary>
	/// Receives lexical events; the reader reports only comments.
	/// </summary>
	public interface LexicalHandler
	{
		void Comment(char[] ch, int start, int length);
	}
}
