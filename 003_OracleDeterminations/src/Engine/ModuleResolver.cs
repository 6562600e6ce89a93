using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Interface for determining how to load modules depending on how the providing client
    /// has written their determinations rulebase. 
    /// 
    /// DOCUMENTED
    /// </summary>
    public interface ModuleResolver
    {
        /// <summary>
        /// Resolves the name reference in the "use" statement and determines how to load that particular module
        /// into the rulebase as a Determinations Module.
        /// </summary>
        /// <param name="moduleName">name reference in "use" statement.</param>
        ///<returns> an input stream of the special format compiled determinations package IFF the resolver can find the specified module.
        ///The input stream is closed by the caller.</returns>
        InputStream ResolveModule(string moduleName);
    }
}
