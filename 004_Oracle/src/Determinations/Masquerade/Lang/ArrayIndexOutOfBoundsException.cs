using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
    /// ArrayIndexOutOfBoundsException
	/// </summary>
    /// <since>11 Nov 2005</since>
	[Serializable]
	public class ArrayIndexOutOfBoundsException : IndexOutOfBoundsException
	{
		/// <summary>
		/// ArrayIndexOutOfBoundsException
		/// </summary>
		public ArrayIndexOutOfBoundsException()
		{
		}

		/// <summary>
		/// ArrayIndexOutOfBoundsException
		/// </summary>
		/// <param name="s"></param>
		public ArrayIndexOutOfBoundsException(String s) :
			base(s)
		{
		}

		/// <summary>
		/// ArrayIndexOutOfBoundsException
		/// </summary>
		/// <param name="s"></param>
		/// <param name="e"></param>
		public ArrayIndexOutOfBoundsException(String s, Exception e) :
			base(s, e)
		{
		}

		/// <summary>
		/// ArrayIndexOutOfBoundsException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ArrayIndexOutOfBoundsException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}
	}
}
