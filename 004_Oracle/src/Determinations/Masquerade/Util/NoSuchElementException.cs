using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// An iterator, enumeration or tokenizer has no more elements.
	/// </summary>
	[Serializable]
	public class NoSuchElementException : RuntimeException
	{
		public NoSuchElementException() : base()
		{
		}

		public NoSuchElementException(String s) : base(s)
		{
		}

		public NoSuchElementException(String s, Exception e) : base(s, e)
		{
		}
	}
}
