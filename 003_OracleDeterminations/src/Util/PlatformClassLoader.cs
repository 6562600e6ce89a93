/*
 * Loads .NET assemblies from a files container or from disk and creates objects from them by class
 * name while the loader is active on the current thread. A process-wide AssemblyResolve handler
 * looks first in the active loader's own assemblies and then in the ones already in the app
 * domain. Activate and Deactivate are counted per thread: the same loader may nest activations,
 * but a second loader cannot become active until the first is fully deactivated. NewInstance works
 * only while this loader is the active one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using File = System.IO.File;

namespace Oracle.Determinations.Util
{
    public sealed class PlatformClassLoader
    {

        public const string LIB_EXTENSION = ".dll";

        public const string PLATFORM_NAME = "dotnet";

        /// <summary>
        /// Thread-static, so each thread has its own active loader and nesting count. Activation on
        /// one thread does not affect resolution on another.
        /// </summary>
        [ThreadStatic]
        private static PlatformClassLoader m_ActiveLoader = null;

        [ThreadStatic]
        private static int m_ActiveCount = 0;

        /// <summary>
        /// Keyed by assembly full name, the same key AssemblyResolve receives in args.Name. A
        /// library with the same full name replaces the earlier entry.
        /// </summary>
        private Dictionary<String, Assembly> m_Assemblies = new Dictionary<String, Assembly>();

        /// <summary>
        /// Runs once per app domain, so the handler is attached once and serves every loader
        /// instance through m_ActiveLoader.
        /// </summary>
        static PlatformClassLoader() {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Returning null lets the runtime report the assembly as not found. Without an active
        /// loader, only assemblies already loaded in the domain are matched.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            Assembly result;
            if (m_ActiveLoader != null && m_ActiveLoader.m_Assemblies.TryGetValue(args.Name, out result)) {
                return result;
            } else {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
                    if (asm.FullName == args.Name) {
                        return asm;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A symbols file with the same base name and a .pdb extension is loaded with the assembly
        /// when the container has one.
        /// </summary>
        public void AddLibrary(FilesContainer container, String name) {
            byte[] assemblyBytes = container.GetFile(name).ReadAll();
            string pdb = Path.ChangeExtension(name, ".pdb");
            Assembly asm;
            if (container.HasFile(pdb)) {
                byte[] symbolBytes = container.GetFile(pdb).ReadAll();
                asm = Assembly.Load(assemblyBytes, symbolBytes);
            } else {
                asm = Assembly.Load(assemblyBytes);
            }
            m_Assemblies[asm.FullName] = asm;
        }

        public void AddLibrary(Masquerade.IO.File file) {
            string filename = file.GetAbsolutePath();
            string pdb = Path.ChangeExtension(filename, ".pdb");
            byte[] assemblyBytes = File.ReadAllBytes(filename);
            Assembly asm;
            if (File.Exists(pdb)) {
                byte[] symbolBytes = File.ReadAllBytes(pdb);
                asm = Assembly.Load(assemblyBytes, symbolBytes);
            } else {
                asm = Assembly.Load(assemblyBytes);
            }
            m_Assemblies[asm.FullName] = asm;
        }

        public void AddLibrary(String filename) {
            AddLibrary(new Masquerade.IO.File(filename));
        }

        /// <summary>
        /// Example: calling Activate twice on loader A needs two Deactivate calls before
        /// m_ActiveLoader is cleared. Calling Activate on loader B in between throws.
        /// </summary>
        public void Activate() {
            if (m_ActiveLoader != null && m_ActiveLoader != this) {
                throw new ArgumentException("Cannot activate a new class loader while another is already activated");
            }
            m_ActiveLoader = this;
            m_ActiveCount++;
        }

        public void Deactivate() {
            if (m_ActiveLoader != this) {
                throw new ArgumentException("Cannot deactivate class loader as it was not activated");
            }
            m_ActiveCount--;
            if (m_ActiveCount == 0) {
                m_ActiveLoader = null;
            }
        }

        /// <summary>
        /// Registered libraries are searched before every assembly in the domain, so a class in a
        /// library wins over one with the same name elsewhere. CreateInstance needs a full type
        /// name and a public parameterless constructor.
        /// </summary>
        public Object NewInstance(String className) {
            if (m_ActiveLoader != this) {
                throw new IllegalStateException("Platform class loader has not been activated");
            }
            Object instance;
            foreach (Assembly asm in m_Assemblies.Values) {
                instance = asm.CreateInstance(className);
                if (instance != null) {
                    return instance;
                }
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
                instance = asm.CreateInstance(className);
                if (instance != null) {
                    return instance;
                }
            }
            throw new IllegalArgumentException("Class not found '" + className + "'");
        }

        /// <summary>
        /// These static forms do nothing on a null loader, so callers can pass an optional loader
        /// without checking it first.
        /// </summary>
        public static void Activate(PlatformClassLoader classLoader) {
            if (classLoader != null) {
                classLoader.Activate();
            }
        }

        public static void Deactivate(PlatformClassLoader classLoader) {
            if (classLoader != null) {
                classLoader.Deactivate();
            }
        }

    }

}
