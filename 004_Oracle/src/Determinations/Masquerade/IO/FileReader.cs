using System;

namespace Oracle.Determinations.Masquerade.IO
{

    /// <summary> The reader class implements a text stream of input
    /// 
    /// </summary>
    /// <seealso cref="Reader"/>
    public class FileReader:Reader
    {

        /// <summary>
        /// Creates the Reader
        /// </summary>
        /// <param name="filename"> name of the file to read
        /// 
        /// </param>
        public FileReader(String filename)
        {
            // Every .NET failure while opening maps to a library exception. Missing files and
            // directories, other I/O errors and malformed paths all become FileNotFoundException;
            // a null name becomes NullPointerException.
            try
            {
                this.reader = new System.IO.StreamReader(filename);
            }
            catch (System.IO.FileNotFoundException e)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // their clauses must precede the IOException clause or the compiler rejects them.
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.IO.IOException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.ArgumentNullException e)
            {
                // This clause precedes the ArgumentException clause because ArgumentNullException
                // derives from it.
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
            catch (System.ArgumentException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.UnauthorizedAccessException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
        }

        public FileReader(File file)
        {
            try
            {
                // A null file fails on GetPath with NullReferenceException, which none of these
                // clauses catch.
                this.reader = new System.IO.StreamReader(file.GetPath());
            }
            catch (System.IO.FileNotFoundException e)
            {
                // In this constructor the order matters. Missing files and directories become
                // FileNotFoundException, while other I/O errors become IOException, unlike the
                // string constructor.
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
            catch (System.ArgumentException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
            catch (System.UnauthorizedAccessException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.FileNotFoundException(e.Message, e);
            }
        }

        /// <summary>
        /// Reads the character data from the stream
        /// </summary>
        /// <returns> int - byte read from the stream or -1 to denote end of stream
        /// 
        /// </returns>
        public override int Read()
        {
            try
            {
                // Returns a char code from 0 to 65535, or -1 at end of stream. Reading after Close
                // raises ObjectDisposedException, which is mapped to IOException below.
                return reader.Read();
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
            catch (System.ObjectDisposedException e)
            {
                throw new IOException(e.Message, e);
            }
        }

        /// <summary> Reads characters to the buffer from the streams starting at offset and uptil length
        /// 
        /// </summary>
        /// <param name="cbuf">The buffer to which characters should be written
        /// </param>
        /// <param name="offset">Offset from where to start reading
        /// </param>
        /// <param name="length">Length which is trying to read
        /// 
        /// </param>
        /// <returns> length of characters read or -1 to signal end of stream
        /// </returns>
        public override int Read(char[] cbuf, int offset, int length)
        {
            try
            {
                return ReadChunk(cbuf, offset, length);
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
            catch (System.ObjectDisposedException e)
            {
                throw new IOException(e.Message, e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // A negative offset or length arrives as ArgumentOutOfRangeException. An offset
                // plus length past the buffer end arrives as ArgumentException. Both become
                // IndexOutOfBoundsException.
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
            }
            catch (System.ArgumentException e)
            {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
            }
        }
    }
}
