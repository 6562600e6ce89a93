using System;
using Oracle.Determinations.Engine.Exceptions;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// This Exception indicates an attempt set an attribute to an invalid 
    /// value, either by Assert or by Calculate.
    /// </summary>
    public sealed class ValidationException : DeterminationsEngineException
    {
        /// <summary>
        /// Raised when Assert or Calculate would set an attribute to a value that is not allowed.
        /// </summary>
        public ValidationException() : base()
        {}

        public ValidationException(String message) : base(message)
        {}
        
        public ValidationException(String message, System.Exception cause) : base(message, cause)
        {}

    }
}
