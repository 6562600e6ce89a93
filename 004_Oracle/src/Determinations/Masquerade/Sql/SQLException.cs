/*
 * Serializable exception type whose four constructors hand a message, an inner exception or
 * serialized state straight to System.Exception.
 */
using System;
using System.Runtime.Serialization;
namespace Oracle.Determinations.Masquerade.Sql {
    [Serializable]
    public class SQLException : System.Exception {
        public SQLException():base() {}
        
        public SQLException(string s):base(s) {}
        
        public SQLException(string s, Exception e):base(s, e) {}

        protected SQLException (
            SerializationInfo info,
            StreamingContext context) : base(info, context) {}
    }
}
