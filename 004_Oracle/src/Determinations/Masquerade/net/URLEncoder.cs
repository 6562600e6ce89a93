/*
 * Static helpers that URL-encode a string through System.Web.HttpUtility, either with its default
 * encoding or with an encoding looked up by name.
 */
using System;
using System.Text;
using Encoding = System.Text.Encoding;
using HttpUtility = System.Web.HttpUtility;
using IO_UnsupportedEncodingException = Oracle.Determinations.Masquerade.IO.UnsupportedEncodingException;

namespace Oracle.Determinations.Masquerade.net
{
	public static class URLEncoder
	{

		// Replaces a string with Url encoding
      public static string Encode(String s)
      {
         return HttpUtility.UrlEncode(s);
      }

      public static string Encode(String s, String enc)
      {
         try
         {
            // Encoding.GetEncoding throws an ArgumentException for a name it does not know, and
            // the catch rethrows it as the IO UnsupportedEncodingException with the original as
            // inner exception.
            Encoding encoding = Encoding.GetEncoding(enc);
            return HttpUtility.UrlEncode(s, encoding);
         }
         catch (System.ArgumentException e)
         {
            throw new IO_UnsupportedEncodingException(e.Message, e);
         }
      }
	}
}
