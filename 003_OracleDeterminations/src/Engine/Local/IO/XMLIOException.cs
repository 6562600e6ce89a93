using System;

using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local.IO
{
    /// <summary>
    /// The <code>XMLIOException</code> is thrown when an error occurs while reading or writing to XML.
    /// </summary>
    public class XMLIOException : Oracle.Determinations.Masquerade.IO.IOException
    {
		/// <summary>
		/// Signals a failure while reading or writing XML.
		/// </summary>
		public XMLIOException()
		{}

		public XMLIOException(string s)
            : base(s)
		{}

		/// <summary>
		/// Keeps the underlying exception as the cause.
		/// </summary>
		public XMLIOException(string s, System.Exception e)
            : base(s, e)
		{}
	}
 }
