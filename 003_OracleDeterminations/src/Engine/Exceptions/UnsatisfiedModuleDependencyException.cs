namespace Oracle.Determinations.Engine.Exceptions
{
    using System;
    using Masquerade.Text;

    /// <summary>
    /// Exception that can occur if a module cannot be loaded due to the inability to resolve references 
    /// to entities or attributes.
    /// </summary>
    public class UnsatisfiedModuleDependencyException : RulebaseLoadException
    {
        /// <summary>
        /// The embedded message template; has a module name parameter and reason parameter.
        /// </summary>
        private const String MESSAGE_TEMPLATE = "Can not resolve dependent module ''{0}'': {1}";

        /// <summary>
        /// Name of the module this exception refers to.
        /// </summary>
        private readonly String moduleName;

        /// <summary>
        /// Reason of this exception.
        /// </summary>
        private readonly String reason;

        /// <summary>
        /// Creates a new instance of this class with the provided message argument.
        /// </summary>
        /// <param name="message">Exception's audited reason.</param>
        public UnsatisfiedModuleDependencyException(String message) : base(message)
        {
            // With this constructor the module name and reason accessors return null; only the
            // message is set.
            moduleName = null;
            reason = null;
        }

        /// <summary>
        /// Creates a new instance of this class with the provided message argument.
        /// </summary>
        /// <param name="moduleName">Name of the module this exception applies to.</param>
        /// <param name="reason">Reason for this exception.</param>
        public UnsatisfiedModuleDependencyException(String moduleName, String reason) : base(Masquerade.Text.MessageFormat.Format(MESSAGE_TEMPLATE, new Object[]{moduleName, reason}))
        {
            this.moduleName = moduleName;
            this.reason = reason;
        }

        /// <summary>
        /// Creates a new instance of this class with the provided message argument.
        /// </summary>
        /// <param name="moduleName">Name of the module this exception applies to.</param>
        /// <param name="reason">Reason for this exception.</param>
        /// <param name="cause">Initial cause for this exception.</param>
        public UnsatisfiedModuleDependencyException(String moduleName, String reason, System.Exception cause) : base(Masquerade.Text.MessageFormat.Format(MESSAGE_TEMPLATE, new Object[]{moduleName, reason}), cause)
        {
            this.moduleName = moduleName;
            this.reason = reason;
        }

        /// <summary>
        /// Gets the Module name that this instance refers to.
        /// </summary>
        /// <returns> a name as a String</returns>
        public virtual String GetModuleName()
        {
            return moduleName;
        }

        /// <summary>
        /// Gets the reason that this exception was thrown.
        /// </summary>
        /// <returns> a reason as a String</returns>
        public virtual String GetReason()
        {
            return reason;
        }
    }
}
