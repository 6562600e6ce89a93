/*
 * Java-style StringBuffer over a single StringBuilder. Every Append and Insert returns this for
 * chaining, and non-string values are turned into text through JavaString.ValueOf. Selected .NET
 * exceptions are rethrown under Java names such as NegativeArraySizeException,
 * IndexOutOfBoundsException and NullPointerException.
 */
using System;
using System.Text;

namespace Oracle.Determinations.Masquerade.Lang
{
    public sealed class StringBuffer
    {
        private readonly StringBuilder buffer;

        public StringBuffer()
        {
            // Starts with a capacity of 16 characters; the builder grows on demand, so this only
            // sets the initial allocation.
            buffer = new StringBuilder(16);
        }

        public StringBuffer(int i)
        {
            // A negative capacity makes StringBuilder throw ArgumentOutOfRangeException, which is
            // reported here as NegativeArraySizeException.
            try
            {
                buffer = new StringBuilder(i);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new NegativeArraySizeException(e.Message, e);
            }
        }

        public StringBuffer(String s)
        {
            buffer = new StringBuilder(s);
        }

        public StringBuffer Append(String s)
        {
            // A null string appends the four characters "null" rather than nothing, so
            // Append(null) on an empty buffer yields a length of 4.
            if (s == null)
            {
                buffer.Append("null");
            }
            else
            {
                buffer.Append(s);
            }
            return this;
        }

        public StringBuffer Append(char[] ch, int start, int length)
        {
            try
            {
                // A start or length that runs outside the array, for example start 3 and length 5
                // on a 6-element array, is rethrown as IndexOutOfBoundsException.
                buffer.Append(ch, start, length);
                return this;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public StringBuffer Append(bool b)
        {
            // The text form comes from JavaString.ValueOf, the same conversion the matching Insert
            // overloads use.
            buffer.Append(JavaString.ValueOf(b));
            return this;
        }

        public StringBuffer Append(char c)
        {
            buffer.Append(JavaString.ValueOf(c));
            return this;
        }

        public StringBuffer Append(double d)
        {
            buffer.Append(JavaString.ValueOf(d));
            return this;
        }

        public StringBuffer Append(float f)
        {
            buffer.Append(JavaString.ValueOf(f));
            return this;
        }

        public StringBuffer Append(long l)
        {
            buffer.Append(JavaString.ValueOf(l));
            return this;
        }

        public StringBuffer Append(int i)
        {
            buffer.Append(JavaString.ValueOf(i));
            return this;
        }

        public StringBuffer Append(char[] ch)
        {
            try
            {
                buffer.Append(ch);
                return this;
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        public StringBuffer Append(Object o)
        {
            buffer.Append(JavaString.ValueOf(o));
            return this;
        }

        public int Capacity()
        {
            // Reports the StringBuilder's current allocation, which may exceed Length.
            return buffer.Capacity;
        }

        public char CharAt(int index)
        {
            try
            {
                // Any failure of the index read, whatever its .NET type, is reported as
                // IndexOutOfBoundsException.
                return buffer[index];
            }
            catch (Exception e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public void SetCharAt(int index, char ch)
        {
            try
            {
                buffer[index] = ch;
            }
            catch (Exception e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public char this[int index]
        {
            // Unlike CharAt and SetCharAt, the indexer translates nothing, so a bad index surfaces
            // as the .NET exception from StringBuilder.
            get { return buffer[index]; }
            set { buffer[index] = value; }
        }

        /// <summary>
        /// The Insert overloads pass straight to StringBuilder with no exception translation, so a
        /// bad index raises the .NET ArgumentOutOfRangeException.
        /// </summary>
        public StringBuffer Insert(int index, bool b)
        {
            buffer.Insert(index, JavaString.ValueOf(b));
            return this;
        }

        public StringBuffer Insert(int index, char c)
        {
            buffer.Insert(index, JavaString.ValueOf(c));
            return this;
        }

        public StringBuffer Insert(int index, char[] str, int offset, int len)
        {
            buffer.Insert(index, str, offset, len);
            return this;
        }

        public StringBuffer Insert(int index, double d)
        {
            buffer.Insert(index, JavaString.ValueOf(d));
            return this;
        }

        public StringBuffer Insert(int index, float f)
        {
            buffer.Insert(index, JavaString.ValueOf(f));
            return this;
        }

        public StringBuffer Insert(int index, int i)
        {
            buffer.Insert(index, JavaString.ValueOf(i));
            return this;
        }

        public StringBuffer Insert(int index, long l)
        {
            buffer.Insert(index, JavaString.ValueOf(l));
            return this;
        }

        public StringBuffer Insert(int index, String text)
        {
            buffer.Insert(index, text);
            return this;
        }

        public StringBuffer Insert(int index, Object obj)
        {
            buffer.Insert(index, JavaString.ValueOf(obj));
            return this;
        }

        public int Length
        {
            get { return buffer.Length; }
        }

        public override string ToString()
        {
            return buffer.ToString();
        }

        /// <summary>
        /// A shorter length truncates and a longer one pads with '\0' characters; a negative length
        /// raises ArgumentOutOfRangeException, which is not translated.
        /// </summary>
        public void SetLength(int length)
        {
            buffer.Length = length;
        }
    }
}
