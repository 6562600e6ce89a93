/*
 * Exception type derived from RuntimeException whose constructors each pass their message, cause
 * or serialization data to the base class unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Lang
{
	[Serializable]
	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException() : base()
		{
		}

		public IllegalArgumentException(String s) : base(s)
		{
		}

		public IllegalArgumentException(String s, Exception e) : base(s, e)
		{
		}

		public IllegalArgumentException(Exception e) : base(e)
		{
		}

		protected IllegalArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
