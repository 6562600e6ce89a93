using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// The CustomFunctionHandler interface need to be implemented by clients who wish to 
    /// use custom functions in their Haley rules. It is up to the
    /// client to decide what to do with custom function declarations. A client could implement
    /// this interface to invoke the custom function at run-time and go to some other external process 
    /// to evaluate a result for the custom function. Alternatively, the client may choose to handle
    /// the results of each custom function by returning a literal value.
    /// 
    /// DOCUMENTED
    /// </summary>
    public interface CustomFunctionHandler : Serializable
    {
        /// <summary>
        /// Evaluates the CustomFunction with the given parameters for the given EntityInstance.
        /// <para>
        /// Due to the meaning of the persistence option of a custom function declaration,
        /// the implementation needs to be aware (at least for the duration of the inference
        /// process) that multiple calls to evaluate the same privilege need to produce the
        /// same results.
        /// </para>
        /// </summary>
        /// <param name="declaration">the CustomFunctionDeclaration that specified this function.</param>
        /// <param name="entityInstance">the EntityInstance whose evaluation calls this function.</param> 
        /// <param name="parameters">an array of actual parameter values of the declaration</param>  
        /// <returns>a literal value (must not be a TemporalValue), or null to mean "UNCERTAIN"</returns>
        Object Evaluate(CustomFunctionDeclaration declaration, EntityInstance entityInstance, Object[] parameters);
    }
}
