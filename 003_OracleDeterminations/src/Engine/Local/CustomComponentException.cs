/*
 * Exception thrown for failures in custom components; its three constructors take a message, an
 * inner exception, or both, and hand them unchanged to RuntimeException.
 */
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{
    public class CustomComponentException : RuntimeException
    {
        public CustomComponentException(string message)
            : base(message)
        {
        }

        public CustomComponentException(System.Exception innerException)
            : base(innerException)
        {
        }

        public CustomComponentException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
