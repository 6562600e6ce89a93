using System;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	/// <summary>
	/// Signals a failure while reading or writing XML through the stream and event APIs.
	/// </summary>
	[Serializable]
	public class XMLStreamException : Exception
	{
		public XMLStreamException()
		{
		}

		public XMLStreamException(string message) : base(message)
		{
		}

		public XMLStreamException(string message, Exception e) : base(message, e)
		{
		}

		public XMLStreamException(Exception e) : base(e.Message, e)
		{
		}
	}
}
