/*
 * Answers every external entity request with a new empty stream and ignores credentials, so
 * nothing outside the document gets read.
 */
using System;
using System.Xml;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Null XMLResolver
    /// </summary>
    internal class XmlNullResolver : XmlResolver
    {
        public override object GetEntity(Uri absoluteUri, String role, System.Type objectToReturn)
        {
            return new System.IO.MemoryStream();
        }

        public override System.Net.ICredentials Credentials
        {
			set
			{
			}	
		}
    }
}
