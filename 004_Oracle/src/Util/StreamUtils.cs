using System.Text;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

//Masquerade/src/Util/StreamUtils.cs
namespace Oracle.Util
{
    public static class StreamUtils
    {
        /// <summary>
        /// This sets the chunk size for ReadAll.
        /// </summary>
        public const int READ_BUFFER_SIZE = 2048;
        /// <summary>
        /// Convert from a stream of UTF-8 text bytes into a .NET string
        /// </summary>
        /// <param name="str">To read from</param>
        /// <returns>contents of the stream as a .NET string</returns>
        public static string ToUTF8String(InputStream str)
        {
            return ToUTF8String(str.Stream);
        }

        /// <summary>
        /// Convert from a stream of UTF-8 text bytes into a .NET string
        /// </summary>
        /// <param name="str">To read from</param>
        /// <returns>contents of the stream as a .NET string</returns>
        public static string ToUTF8String(System.IO.Stream str)
        {
            try
            {
                // The reader is not disposed, so str stays open for the caller. A leading byte
                // order mark is still detected and dropped.
                var reader = new System.IO.StreamReader(str, new UTF8Encoding(false));
                return reader.ReadToEnd();
            }
            catch (System.Exception ex)
            {
                // Every failure, of any type, becomes RuntimeException with the original exception
                // kept as the cause.
                throw new RuntimeException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Convert from a .NET string into a byte array
        /// </summary>
        /// <param name="s">the .NET string that should be written byte-wise to the returned
        /// stream</param>
        /// <returns>A stream encoded as UTF-8</returns>
        public static ByteArrayInputStream FromUTF8String(string s)
        {
            // No byte order mark is added, so the bytes are plain UTF-8. A null string throws from
            // GetBytes.
            byte[] arr = new UTF8Encoding(false).GetBytes(s);
            return new ByteArrayInputStream(arr);
        }

        public static sbyte[] ReadAll(InputStream stream)
        {
            ByteArrayOutputStream bos = new ByteArrayOutputStream();
            try
            {
                var buffer = new sbyte[READ_BUFFER_SIZE];
                int cnt;
                // Only -1 ends the loop. A read of 0 bytes just goes round again.
                while ((cnt = stream.Read(buffer, 0, buffer.Length)) != -1)
                {
                    bos.Write(buffer, 0, cnt);
                }
                bos.Flush();
            }
            catch (System.Exception ioex)
            {
                throw new DetailedRuntimeException(ioex);
            }
            finally
            {
                // The stream is closed on success and on failure. A failure while closing is
                // swallowed so it cannot replace the read error.
                try
                {
                    stream.Close();
                }
                catch (System.Exception)
                { }
            }

            return bos.ToByteArray();
        }

    }
}
