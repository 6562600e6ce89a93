/*
 * A character event for a CDATA section: the text and optional location go to the base class, and
 * IsCData returns true.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
	public class XmlReaderCData : XmlReaderCharacters
	{
		public XmlReaderCData(string data) : base(data)
		{
		}

		public XmlReaderCData(Location loc, string data) : base(loc, data)
		{
		}

		public override bool IsCData()
		{
			return true;
		}
	}
}
