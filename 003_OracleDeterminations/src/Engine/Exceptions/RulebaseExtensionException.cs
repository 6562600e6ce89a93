using System;

namespace Oracle.Determinations.Engine.Exceptions {

    /// <summary>
    /// Class RulebaseExtensionException signifies an error in the engine that has
    /// occured while proccessing a request to extend a given rulebase
    /// </summary>
    public class RulebaseExtensionException : DeterminationsEngineException {

        /// <summary>
        /// Constructor RulebaseExtensionException sets a message to it.
        /// </summary>
        /// <param name="message"> message assigned to the exception </param>
        public RulebaseExtensionException(String message) : base(message) {
        }

        /// <summary>
        /// Constructor RulebaseExtensionException sets a message to it and the exception
        /// which signifies a root cause.
        /// </summary>
        /// <param name="message"> message assigned to the exception </param>
        /// <param name="cause"> Throwable which signifies the root cause of
        /// the error.
        /// </param>
        public RulebaseExtensionException(String message, Exception cause) : base(message, cause) {
        }

    }

}
