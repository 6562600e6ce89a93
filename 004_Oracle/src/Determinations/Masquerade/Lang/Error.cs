/*
 * Serializable exception base with Java-style accessors: GetMessage returns Message and GetCause
 * returns InnerException, both virtual so subclasses can change what they report.
 */
using System;

namespace Oracle.Determinations.Masquerade.Lang
{
    [Serializable]
    public class Error : System.Exception
    {
        public Error()
        {}

        public Error(string s) : base(s)
        {}

        public Error(string s, Exception e) : base(s, e)
        {}

        protected Error(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public virtual string GetMessage() { return this.Message; }
        public virtual Exception GetCause() { return this.InnerException; }
    }
}
