using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Util
{
	
	/* Miscellaneous methods required that need to be known across the message system */
	public class MobileCompatibility
	{
		public static System.String ArrayToString(System.Object[] arr)
		{
			return Oracle.Determinations.Masquerade.Util.Arrays.ToString(arr);
		}
		
		public static System.Exception GetCause(System.Exception e)
		{
			// This is the Java getCause counterpart. It is null when the exception has no inner
			// exception.
			return e.InnerException;
		}
	}
}
