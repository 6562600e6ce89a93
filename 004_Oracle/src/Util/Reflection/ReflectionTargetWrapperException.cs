/*
 * A ReflectionWrapperException subtype that adds nothing beyond its constructors.
 */
using Oracle.Determinations.Masquerade.Lang;
using System;


// all of the following relates to java.lang.reflect exceptions

namespace Oracle.Util.Reflection
{
	internal class ReflectionTargetWrapperException:ReflectionWrapperException
	{
		public ReflectionTargetWrapperException()
		{
		}

		public ReflectionTargetWrapperException(String message)
			:base(message)
		{
		}

		public ReflectionTargetWrapperException(String message, Exception cause)
			:base(message, cause)
		{
		}

		/// <summary>
		/// Takes the message from the cause, so a null cause throws NullReferenceException before
		/// the base constructor runs.
		/// </summary>
		internal ReflectionTargetWrapperException(Exception cause)
			:base(cause.Message, cause)
		{
		}
	}
}
