using System;

namespace Oracle.Determinations.Engine.Exceptions
{

	/// <summary>
	/// RulebaseLoadException is thrown if an error occurs while loading a rulebase.
	/// </summary>
	[Serializable]
	public class RulebaseLoadException : DeterminationsEngineException
	{
   
   		/// <summary>
   		/// Constructs a new <tt>RulebaseLoadException</tt>.
   		/// </summary>
   		public RulebaseLoadException()
		{
   		}

   		/// <summary>
   		/// Constructs a new <tt>RulebaseLoadException</tt> with the specified message.
   		/// </summary>
   		/// <param name="message">
   		/// The detail message is saved for later retrieval by the <tt>getMessage()</tt>  
   		/// method.
   		/// </param>
   		public RulebaseLoadException(string message) : base(message)
		{
   		}

   		/// <summary>
   		/// <para>
   		/// Constructs a new <tt>RulebaseLoadException</tt> with the specified message and
   		/// cause.
   		/// </para>
   		/// <para>
   		/// <b>Note:</b>  the detail message associated with <tt>cause</tt> is <i>not</i> 
   		/// automatically incorporated in this exception's detail message.
   		/// </para>
   		/// </summary>
   		/// <param name="message">
   		/// The detail message is saved for later retrieval by the <tt>getMessage()</tt>  
   		/// method.
   		/// </param>
   		/// <param name="cause">
   		/// The cause is saved for later retrieval by the <tt>getCause()</tt> method. A 
   		/// null value is permitted, and indicates that the cause is nonexistent or 
   		/// unknown.
   		/// </param>
   		public RulebaseLoadException(string message, System.Exception cause) : base(message, cause)
		{
   		}

   		/// <summary>
   		/// Constructs a new <tt>RulebaseLoadException</tt> with the specified cause 
   		/// and a detail message of <tt>cause==null ? null : cause.toString()</tt>.
   		/// </summary>
   		/// <param name="cause">The cause.</param>
   		public RulebaseLoadException(System.Exception cause) : base(cause)
		{
   		}
	}
}
