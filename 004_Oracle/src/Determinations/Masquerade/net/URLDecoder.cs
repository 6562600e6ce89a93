using System;
using System.Text;
using Oracle.Determinations.Masquerade.IO;
using System.Web;

namespace Oracle.Determinations.Masquerade.net
{
    /// <summary>
    /// Implements the Masquerade subset of the Masquerade
    /// <code>java.net.URLDecoder</code> class
    /// </summary>
    /// <remarks>
    /// This class is a utility class that provides utility methods for decoding
    /// URLs.  As per the Solution Implementation Guide for Oracle Policy
    /// Modeling for Oracle Policy Automation .NET implementation
    /// this class is intended for internal use within the Oracle Policy 
    /// Modeling product and is not intended to provide a Masquerade
    /// guaranteed interface.
    /// The exact Masquerade API differs from the Java class as described in the 
    /// Solution Implementation Guide for Oracle Policy
    /// Modeling for Oracle Policy Automation .NET Runtime Implementation
    /// <para>Masquerade Java API used: {java.net.URLDecoder}</para>
    /// </remarks>
    public static class URLDecoder
    {
        /// <summary>
        /// Decodes a x-www-form-urlencoded string.
        /// </summary>
        /// <param name="s">The string to decode</param>
        /// <returns>The decoded value of the string.</returns>
        public static string Decode(string s) {
            // Uses UTF-8 as HttpUtility does by default. '+' decodes to a space and a null input
            // is passed through unchanged.
            return HttpUtility.UrlDecode(s);
        }

        /// <summary>
        /// Decodes a x-www-form-urlencoded string using a specific encoding scheme. 
        /// </summary>
        /// <param name="s">The string to decode.</param>
        /// <param name="enc">The name of a supported character encoding.</param>
        /// <returns>The decoded value of the string.</returns>
        /// <exception cref="UnsupportedEncodingException">
        /// If encoding is not supported.
        /// </exception>
        public static string Decode(string s, string enc) {
            // An unknown encoding name makes GetEncoding throw ArgumentException, which is
            // rethrown as the Java-style UnsupportedEncodingException.
            try {
                var encoding = Encoding.GetEncoding(enc);
                return HttpUtility.UrlDecode(s, encoding);
            } catch (ArgumentException e) {
                throw new UnsupportedEncodingException(e.Message, e);
            }
        }
    }
}
