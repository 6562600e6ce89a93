using System;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
	/// A null reference was used where an object is required.
	/// </summary>
	[Serializable]
	public class NullPointerException : RuntimeException
	{
		public NullPointerException() : base()
		{
		}

		public NullPointerException(String s) : base(s)
		{
		}

		public NullPointerException(String s, Exception e) : base(s, e)
		{
		}
	}
}
