using System;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
	/// The requested operation is not supported by this object.
	/// </summary>
	[Serializable]
	public class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException() : base()
		{
		}

		public UnsupportedOperationException(String s) : base(s)
		{
		}

		public UnsupportedOperationException(String s, Exception e) : base(s, e)
		{
		}
	}
}
