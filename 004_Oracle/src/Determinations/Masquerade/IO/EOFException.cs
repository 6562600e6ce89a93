using System;
using System.Runtime.Serialization;

namespace Oracle.Determinations.Masquerade.IO
{
    /// <summary>
    /// EOFException
    /// </summary>
    /// <since>11 Nov 2005</since>
    [Serializable]
    public class EOFException : IOException
    {
        /// <summary>
        /// EOFException
        /// </summary>
        public EOFException()
        {
        }

        /// <summary>
        /// EOFException
        /// </summary>
        /// <param name="s"></param>
        public EOFException(String s) :
            base(s)
        {
        }

        /// <summary>
        /// EOFException
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public EOFException(String s, Exception e) :
            base(s, e)
        {
        }

        /// <summary>
        /// EOFException
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EOFException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
