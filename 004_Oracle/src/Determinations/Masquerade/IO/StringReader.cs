using System;

namespace Oracle.Determinations.Masquerade.IO
{
    /// <summary>
    /// A character stream whose source is a string.
    /// </summary>
    public class StringReader : Reader
    {
        public StringReader(String s)
        {
            this.reader = new System.IO.StringReader(s);
        }

        public override int Read()
        {
            return reader.Read();
        }

        /// <summary>
        /// Returns -1 at the end of the string.
        /// </summary>
        public override int Read(char[] cbuf, int offset, int length)
        {
            if (length == 0)
                return 0;
            return ReadChunk(cbuf, offset, length);
        }
    }
}
