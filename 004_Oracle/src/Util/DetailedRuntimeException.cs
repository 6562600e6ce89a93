/*
 * Base runtime exception for the Oracle.Util exceptions, including MessageException and
 * ReflectionWrapperException. Each of its four constructors passes its message and cause unchanged
 * to the Masquerade RuntimeException.
 */
using System;
using RuntimeException = Oracle.Determinations.Masquerade.Lang.RuntimeException;

namespace Oracle.Util
{
    /// <summary>
    /// DetailedRuntimeException is a superclass of Oracle RuntimeExceptions.
    /// </summary>
    public class DetailedRuntimeException : RuntimeException
    { 
        public DetailedRuntimeException()
            : base()
        {
        }

        public DetailedRuntimeException(System.String msg)
            : base(msg)
        {
        }

        public DetailedRuntimeException(System.Exception cause)
            : base(cause)
        {
        }

        public DetailedRuntimeException(System.String msg, System.Exception cause)
            : base(msg, cause)
        { 
        }
    }
}
