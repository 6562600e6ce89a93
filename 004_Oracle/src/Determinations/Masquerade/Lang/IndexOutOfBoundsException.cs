/*
 * Serializable RuntimeException subtype for index errors; each constructor passes its message,
 * cause or serialization data unchanged to RuntimeException and adds nothing of its own.
 */
using System;
using System.Runtime.Serialization;

#pragma warning disable 1591 // do not require documentation

namespace Oracle.Determinations.Masquerade.Lang
{
    [Serializable]
    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException()
        {
        }

        public IndexOutOfBoundsException(string s) : base(s)
        {
        }

        public IndexOutOfBoundsException(string s, Exception e) : base(s, e)
        {
        }

        protected IndexOutOfBoundsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
