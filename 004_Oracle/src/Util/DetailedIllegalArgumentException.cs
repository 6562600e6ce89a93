/*
 * An IllegalArgumentException subtype whose four constructors only pass the message and cause to
 * the base class, adding no state.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;


namespace Oracle.Util
{
	public class DetailedIllegalArgumentException : IllegalArgumentException
	{
		public DetailedIllegalArgumentException()
		{
		}

		public DetailedIllegalArgumentException(String msg)
			: base(msg)
		{
		}

		public DetailedIllegalArgumentException(Exception cause)
			: base(cause)
		{
		}

		public DetailedIllegalArgumentException(String msg, Exception cause)
			: base(msg, cause)
		{
		}
	}
}
