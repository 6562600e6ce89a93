using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// A <code>FileModuleResolver</code> implements the <code>ModuleResolver</code>
    /// interface to resolve modules from files where the order of precedence is determined by
    /// the order in which each <code>FileModuleResolver</code> is added to the <code>Engine</code>.
    /// The modules are expected to be in the format ModulelName.rmod.
    /// </summary>
    public sealed class FileModuleResolver : ModuleResolver
    {
        /// <summary> Extension of module files.
        /// </summary>
        public const System.String MODULE_EXT = ".rmod";

        private File moduleDir;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FileModuleResolver(System.String moduleDirPath)
        {
            // if the path is not absolute get the absolute path
            File f = new File(moduleDirPath);
            // The path is made absolute once, so later changes to the working directory do not
            // affect where modules are found.
            moduleDir = f.IsAbsolute() ? f : f.GetAbsoluteFile();
        }

        /// <summary>
        /// Attempts to open an InputStream to the specified module located
        /// somewhere on the file system. If the module cannot be found an
        /// <code>UnsatisfiedModuleDependencyException</code> will
        /// be thrown.
        /// </summary>
        /// <param name="moduleName"> - name of the module whose InputStream you are trying to access</param>
        /// <returns>an InputStream to the specified module</returns>
        public InputStream ResolveModule(System.String moduleName)
        {
            // open the module file
            File module = new File(moduleDir, (new StringBuffer().Append(moduleName).Append(MODULE_EXT)).ToString());
            // A missing file and a failure to open it both surface as
            // UnsatisfiedModuleDependencyException. The open failure keeps its cause.
            if (module.Exists())
            {
                try
                {
                    // The caller owns the returned stream and must close it.
                    return new FileInputStream(module);
                }
                catch (IOException ioe)
                {
                    //throw,catch,throw to maintain exception cause
                    throw new UnsatisfiedModuleDependencyException(moduleName, ioe.Message, ioe);
                }
            }
            else
            {
                throw new UnsatisfiedModuleDependencyException(moduleName, "module file '" + module.GetAbsolutePath() + "' does not exist.");
            }
        }

    }
}
