using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;


namespace Oracle.Util
{
	/// <summary>
	/// Wraps an exception so that its message, stack trace and chain of causes can be read
	/// through a uniform interface.
	/// </summary>
	public class ExceptionWrapper
	{
		internal readonly Exception e;
		public ExceptionWrapper(Exception e)
		{
			this.e = e;
		}

		public virtual String GetMessage()
		{
			return e.Message;
		}

		public virtual String GetStackTrace()
		{
			return e.StackTrace;
		}

		/// <summary>
		/// The list starts with the wrapped exception itself, followed by each cause in turn until
		/// GetCause returns null.
		/// </summary>
		public virtual List GetInnerExceptions() 
		{
			var list = new ArrayList();
			for (var t = e; t != null; t = Util.MobileCompatibility.GetCause(t))
			{
				list.Add(new ExceptionWrapper(t));
			}

			

			return list;
		}
	}
}
