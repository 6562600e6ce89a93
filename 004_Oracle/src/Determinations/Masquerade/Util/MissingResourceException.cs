using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// A resource is missing from a resource bundle.
	/// </summary>
	[Serializable]
	public class MissingResourceException : RuntimeException
	{
		public MissingResourceException() : base()
		{
		}

		public MissingResourceException(String s) : base(s)
		{
		}

		public MissingResourceException(String s, Exception e) : base(s, e)
		{
		}
	}
}
