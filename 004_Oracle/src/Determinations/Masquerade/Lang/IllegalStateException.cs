using System;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
	/// A method was called at a time the object's state does not allow.
	/// </summary>
	[Serializable]
	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException() : base()
		{
		}

		public IllegalStateException(String s) : base(s)
		{
		}

		public IllegalStateException(String s, Exception e) : base(s, e)
		{
		}
	}
}
