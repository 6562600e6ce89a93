/*
 * Static helpers that run string operations through .NET calls. Where a range is needed they take
 * an end index rather than a length. Most of them rethrow .NET failures as NullPointerException or
 * IndexOutOfBoundsException, with the original as the inner exception. The regex helpers pass the
 * pattern to System.Text.RegularExpressions unchanged, so .NET pattern and replacement syntax
 * applies. The ValueOf overloads write fixed text for null and for booleans, and at least one
 * decimal digit for floating values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Oracle.Determinations.Masquerade.Lang
{
    public static class JavaString
    {
        /// <summary>
        /// Returns the character at the specified index. An index ranges from 0 to length() - 1.
        /// </summary>
        public static char CharAt(string s, int index)
        {
            try
            {
                // The string indexer throws IndexOutOfRangeException for an index below 0 or at or
                // past the length, and a null string throws NullReferenceException; both are
                // mapped below.
                return s[index];
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (IndexOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public static string Concat(string s1, string s2)
        {
            // A null or empty string on either side returns the other side unchanged, so
            // Concat(null, "a") is "a" and Concat("", null) is null.
            if (string.IsNullOrEmpty(s1))
                return s2;
            if (string.IsNullOrEmpty(s2))
                return s1;
            return s1 + s2;
        }

        public static bool EqualsIgnoreCase(string s1, string s2)
        {
            try
            {
                // Case-insensitive comparison under the current culture. string.Compare orders
                // null before any string, so two nulls are equal and a single null gives false.
                return string.Compare(s1, s2, true) == 0;
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static sbyte[] GetBytes(string s)
        {
            try
            {
                // Encoding.Default depends on the platform, so the bytes produced for non-ASCII
                // text can differ between machines.
                Encoding enc = Encoding.Default;
                Object o = enc.GetBytes(s);
                // The runtime lets a byte[] be cast through object to sbyte[] as the same array,
                // so bytes above 127 read back as negative values.
                sbyte[] bytes = (sbyte[])o;
                return bytes;
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static sbyte[] GetBytes(string s, string charsetName)
        {
            try
            {
                // An unknown charset name makes GetEncoding throw ArgumentException, which is not
                // caught here and reaches the caller unchanged.
                Encoding enc = Encoding.GetEncoding(charsetName);
                Object o = enc.GetBytes(s);
                sbyte[] bytes = (sbyte[])o;
                return bytes;
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static void GetChars(string s, int srcBegin, int srcEnd, char[] dst, int dstBegin)
        {
            // srcEnd is exclusive. For s = "hello", srcBegin 1 and srcEnd 4 give a length of 3,
            // and "ell" is copied into dst at dstBegin.
            int length = srcEnd - srcBegin;

            if (s == null || dst == null)
            {
                throw new NullPointerException();
            }
            // Every range check runs before any copying, so a rejected range leaves dst untouched.
            // srcBegin greater than srcEnd is caught by the length < 0 test.
            if ((srcBegin < 0) || (srcEnd < 0) || (length < 0)
                    || (srcEnd > s.Length) || (dstBegin < 0)
                    || (dstBegin + length > dst.Length))
            {
                throw new IndexOutOfBoundsException();
            }

            s.CopyTo(srcBegin, dst, dstBegin, length);
        }

        public static string Intern(string source)
        {
            try
            {
                // Returns the pooled instance equal to source, so equal interned strings are the
                // same reference.
                return string.Intern(source);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static bool Matches(string source, string regex)
        {
            try
            {
                // Success is true when the pattern matches anywhere in source, because no anchors
                // are added; "a" succeeds against "cat".
                return System.Text.RegularExpressions.Regex.Match(source, regex).Success;
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }


        public static string ReplaceAll(string source, string regex, string replacement)
        {
            try
            {
                // The replacement follows .NET syntax, so $1 and ${name} refer to captured groups.
                return System.Text.RegularExpressions.Regex.Replace(source, regex, replacement);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string[] Split(string source, string regex)
        {
            try
            {
                // Regex.Split keeps empty pieces, trailing ones included: splitting "a,b," on ","
                // gives "a", "b" and "".
                return System.Text.RegularExpressions.Regex.Split(source, regex);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string[] Split(string source, string regex, int limit)
        {
            try
            {
                var r = new System.Text.RegularExpressions.Regex(regex);
                // limit caps the number of pieces: splitting "a,b,c" on "," with a limit of 2
                // gives "a" and "b,c".
                return r.Split(source, limit);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string Substring(string s1, int beginIndex, int endIndex)
        {
            try
            {
                // Converts the end index to a length: Substring("hello", 1, 3) takes 2 characters
                // and returns "el". An end before the begin gives a negative length, which .NET
                // rejects; that surfaces as IndexOutOfBoundsException.
                return s1.Substring(beginIndex, endIndex - beginIndex);
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public static string ToUpperCase(string source)
        {
            try
            {
                // With no arguments, ToUpper follows the casing rules of the current culture.
                return source.ToUpper();
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }

        }

        public static string ToLowerCase(string source)
        {
            try
            {
                return source.ToLower();
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }

        }

        public static string ToUpperCase(string source, Util.Locale locale)
        {
            try
            {
                // The locale's Culture supplies the casing rules. A null source or a null locale
                // throws NullReferenceException, which is mapped below.
                return source.ToUpper(locale.Culture);
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string ToLowerCase(string source, Util.Locale locale)
        {
            try
            {
                return source.ToLower(locale.Culture);
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string ValueOf(Object o)
        {
            // A null object yields the text "null" instead of an exception.
            if (o == null)
                return "null";
            return o.ToString();
        }

        public static string ValueOf(bool value)
        {
            // Gives lowercase text, where bool.ToString would give "True" or "False".
            return value ? "true" : "false";
        }

        public static string ValueOf(char value)
        {
            return value.ToString();
        }

        public static string ValueOf(int value)
        {
            return value.ToString();
        }

        public static string ValueOf(long value)
        {
            return value.ToString();
        }

        public static string ValueOf(float value)
        {
            // This custom format writes at least one fractional digit and never an exponent, using
            // the current culture's separator: 3 gives "3.0" and 0.25 gives "0.25".
            return value.ToString("0.0###################");
        }

        public static string ValueOf(double value)
        {
            return value.ToString("0.0###################");
        }

        public static string ValueOf(char[] data)
        {
            try
            {
                return new string(data);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public static string ValueOf(char[] data, int offset, int count)
        {
            try
            {
                // offset and count select a slice: with data {'a','b','c'}, offset 1 and count 2
                // give "bc". A slice that runs past the end of the array throws
                // ArgumentOutOfRangeException, which is mapped below.
                return new string(data, offset, count);
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }
    }
}
