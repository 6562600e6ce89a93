using Oracle.Determinations.Masquerade.IO;

namespace Org.Xml.Sax
{
	/// <summary>
	/// One input for a parser: a system id, a byte stream or a character stream.
	/// </summary>
	public class InputSource
	{
		private string systemId;
		private InputStream byteStream;
		private Reader characterStream;

		public InputSource(string systemId)
		{
			this.systemId = systemId;
		}

		public InputSource(InputStream byteStream)
		{
			this.byteStream = byteStream;
		}

		public InputStream GetByteStream()
		{
			return byteStream;
		}

		public Reader GetCharacterStream()
		{
			return characterStream;
		}
	}
}
