using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.IO
{
    /// <summary>
    /// Signals a failed or interrupted I/O operation; the library rewraps .NET I/O errors in it.
    /// </summary>
    [Serializable]
    public class IOException : Exception
    {
        public IOException()
        {
        }

        public IOException(String s) :
            base(s)
        {
        }

        public IOException(String s, Exception e) :
            base(s, e)
        {
        }

        public IOException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }

    /// <summary>
    /// A file could not be opened.
    /// </summary>
    [Serializable]
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(String s, Exception e) :
            base(s, e)
        {
        }
    }

    /// <summary>
    /// A character encoding is not supported.
    /// </summary>
    [Serializable]
    public class UnsupportedEncodingException : IOException
    {
        public UnsupportedEncodingException(String s, Exception e) :
            base(s, e)
        {
        }
    }

    /// <summary>
    /// A malformed string was read in modified UTF-8 format.
    /// </summary>
    [Serializable]
    public class UTFDataFormatException : IOException
    {
        public UTFDataFormatException()
        {
        }
    }
}
