using System;

namespace Oracle.Determinations.Masquerade.IO
{

    /// <summary> The base class for text streams of input
    /// 
    /// </summary>
    public abstract class Reader : System.IDisposable, Closeable
    {
        /// <summary>
        /// Each subclass must assign this in its constructor; Close and TextReader read it without
        /// a null check.
        /// </summary>
        protected System.IO.TextReader reader;

        /// <summary>
        /// Reads a character from the stream
        /// </summary>
        public abstract int Read();

        /// <summary>
        /// Reads characters to the buffer starting at offset and uptil length
        /// </summary>
        public abstract int Read(char[] cbuf, int offset, int length);

        /// <summary>
        /// Reads from the underlying TextReader, which returns 0 once the stream is exhausted;
        /// that is reported as -1 when characters were requested.
        /// </summary>
        protected int ReadChunk(char[] cbuf, int offset, int length)
        {
            int count = reader.Read(cbuf, offset, length);
            return (count == 0 && length > 0) ? -1 : count;
        }

        /// <summary>
        /// Closes the underlying reader
        /// </summary>
        public virtual void Close()
        {
            try
            {
                // The .NET IOException is rewrapped so callers catch only the library's own
                // IOException type.
                reader.Close();
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
        }

        /// <summary>
        /// Lets a using block release the underlying stream.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        internal System.IO.TextReader TextReader
        {
            get { return reader; }
        }
    }
}
