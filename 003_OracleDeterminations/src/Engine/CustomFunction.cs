using System;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Defines an implementation that supports invoking external functions as part of the evaluation
    /// of expression nodes.
    /// </summary>
    public abstract class CustomFunction
    {
        protected CustomFunction()
        {
        }

        /// <summary>
        /// Invoked to compute the value of this external function expression.
        /// </summary>
        /// <param name="instance">the instance to use for the evaluation of this external function.
        /// This does not apply to custom fact types.</param>
        /// <param name="parameters">the values of the parameters of this function in the determination model;
        /// these values can be of any supported data type for the determination engine</param>
        /// <returns>the value of this function</returns>
        /// <remarks>this method may be invoked concurrently on different threads.
        /// Changes to the values of the parameters of this function runtime instance are not permitted.</remarks>
        public abstract Object Evaluate(EntityInstance instance, Object[] parameters);

        /// <summary>
        /// Initialize the function from the deployment properties specified in the configuration file.
        /// </summary>
        /// <param name="properties">the deployment properties specified in the configuration file,
        /// with <code>null</code> when no deployment properties</param>
        /// <param name="files">the files configured under the application-specific 
        /// or determination-specific custom-function-resources element.</param>
        public virtual void Initialize(Map properties, FilesContainer files) 
        {
            // Forwards to the older single-argument overload so that subclasses that override only
            // that overload are still initialised.
            Initialize(properties);
        }
        
        /// <summary>
        /// Initialize the function from the deployment properties specified in the configuration file.
        /// </summary>
        /// <param name="properties">the deployment properties specified in the configuration file,
        /// with <code>null</code> when no deployment properties</param>
        [Obsolete("This method is deprecated", false)]
        public virtual void Initialize(Map properties) 
        {
        }
        
        /// <summary>
        /// Marks which parameters are relevant given the specified parameter
        /// values and context instance, so that determination's explanation functionality
        /// and coverage functionality provide the most complete and accurate information.
        /// </summary>
        /// <param name="instance">the context in which this external function will be evaluated; this does not apply
        /// to custom fact types.</param>
        /// <param name="parameters">the items to which the parameters evaluate in the context of instance.</param>
        /// <param name="relevance">A boolean array of the same length as parameters. For each element of parameters
        /// that is to be included as relevant, the corresponding element of relevance must be set to <code>true</code>.
        /// By default all parameters are marked relevant.</param>
        public virtual void MarkRelevance(EntityInstance instance, Object[] parameters, bool[] relevance) 
        {
            // Loops over parameters.Length, so the relevance array must be at least that long or
            // an index exception is thrown.
            for (int i = 0; i < parameters.Length; i++) {
                relevance[i] = true;
            }
        }
        
        /// <summary>
        /// Tell the determinations engine whether the function requires all parameters to be
        /// known before being invoked.
        /// </summary>
        /// <returns><code>true</code> if this function requires that all its parameters are known;
        /// <code>false</code> if the determination engine can invoke this function even if one
        /// or more parameters has an unknown value.</returns>
        public virtual bool RequireKnownParameters() 
        {
            // The default keeps Evaluate from being called while any parameter is unknown;
            // override this to handle unknown values yourself.
            return true;
        }
        
        /// <summary>
        /// Returns an array of flags indicating which parameters expect temporal types.
        /// </summary>
        /// <returns>the array of flags indicating temporal parameters or 
        /// <code>null</code> if no parameters are expected to be temporal types.</returns>
        public virtual bool[] GetTemporalMask() 
        {
            // The default of null marks no parameter as temporal.
            return null;
        }

    }
}
