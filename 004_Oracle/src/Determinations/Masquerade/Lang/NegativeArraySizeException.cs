using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
    /// NegativeArraySizeException
	/// </summary>
    /// <since>11 Nov 2005</since>
	[Serializable]
	public class NegativeArraySizeException : RuntimeException
	{
		/// <summary>
		/// NegativeArraySizeException
		/// </summary>
		public NegativeArraySizeException()
		{
		}

		/// <summary>
		/// NegativeArraySizeException
		/// </summary>
		/// <param name="s"></param>
		public NegativeArraySizeException(String s) :
			base(s)
		{
		}

		/// <summary>
		/// NegativeArraySizeException
		/// </summary>
		/// <param name="s"></param>
		/// <param name="e"></param>
		public NegativeArraySizeException(String s, Exception e) :
			base(s, e)
		{
		}

		/// <summary>
		/// NegativeArraySizeException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected NegativeArraySizeException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}
	}
}
