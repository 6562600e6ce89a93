/*
 * Base exception type whose constructors forward to Exception, with accessors for message and
 * cause and a stack-trace printer that writes to the shared error stream.
 */
using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.Lang
{
	[Serializable]
	public class RuntimeException : Exception
	{
		public RuntimeException() : base()
		{
		}

		public RuntimeException(String s) : base(s)
		{
		}

		/// <summary>
		/// A cause-only exception gets an empty message, not the framework's default text, so
		/// GetMessage returns an empty string.
		/// </summary>
		public RuntimeException(Exception e) : base("", e)
		{
		}

		public RuntimeException(String s, Exception e) : base(s, e)
		{
		}

		protected RuntimeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

        public virtual String GetMessage()
        {
            return Message;
        }

        public virtual Exception GetCause()
        {
            return InnerException;
        }


        public virtual void PrintStackTrace()
        {
            JavaSystem.Err.Println(ToString());
            JavaSystem.Err.Println(StackTrace);
        }
	}
}
