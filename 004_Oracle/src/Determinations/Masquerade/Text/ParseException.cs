using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Text
{
	/// <summary> Thrown when parsing a string fails.
	/// 
	/// </summary>
	[Serializable()]
	public class ParseException : System.Exception
	{
		
		/// <summary>
		/// This stays 0 when a constructor without errorOffset is used.
		/// </summary>
		private readonly int m_ErrorOffset;
		
		/// <summary> Constructs a ParseException with an error message from the message
		/// catalog.
		/// </summary>
		public ParseException()
		{
		}
		
		/// <summary> Constructs a ParseException with a detail message.</summary>
		/// <param name="msg">The specified detail message.
		/// </param>
		public ParseException(System.String msg):base(msg)
		{
		}
		
		public ParseException(System.String msg, System.Exception e):base(msg, e)
		{
		}
		
		/// <summary> Constructs a ParseException with the error message constructed using
		/// the supplied error offset and message.
		/// 
		/// </summary>
		/// <param name="msg">The specified detail message
		/// </param>
		/// <param name="errorOffset">The offset where message parsing failed
		/// </param>
		public ParseException(System.String msg, int errorOffset):base(msg)
		{
			m_ErrorOffset = errorOffset;
		}
		
		/// <summary>
		/// This constructor lets the [Serializable] exception be rebuilt when deserialized.
		/// </summary>
		protected ParseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		/// <summary>  Returns the offset where parsing failed in a string being parsed.
		/// 
		/// </summary>
		/// <returns> The offset into a string where parsing failed.
		/// </returns>
		public int GetErrorOffset()
		{
			// This is the offset given by the thrower, or 0 if none was given.
			return m_ErrorOffset;
		}
	}
}
