/*
 * Builds a rulebase from a container of named files. CreateUnifiedRulebase turns a zip stream into
 * such a container, merging in modules through the resolver when the archive declares module
 * dependencies. LoadRulebase then finds the single base name and builds a class loader from the
 * bundled lib DLLs. It loads custom functions through that loader, parses the core XML, then the
 * metadata, per-locale sentence text and configuration, and finally the listeners. The class
 * loader is activated only while custom classes are being created and initialised. The two locale
 * helpers rewrite and shorten hyphen-separated locale strings.
 */
using System;
using System.Collections.Generic;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;


namespace Oracle.Determinations.Engine.Local
{
    public sealed class RulebaseLoader
    {

        public const string SENTENCE_TEXT_EXTENSION = ".stxt";
        public const string SCREEN_EXT = ".exs";
        public const string FLOWS_EXT = ".flows";
        public const string CORE_XML_EXT = ".xml";
        public const string META_DATA_XML_EXT = ".metadata";
        public const string MODULE_INTERFACE_EXT = ".xface";
        public const string MODULE_DEF_EXT = ".xrbd";

        private RulebaseLoader()
        {
            //IGNORE
        }

        /// <summary>
        /// Drops the last hyphen-separated segment, so repeated calls walk "en-GB" to "en" to "" to
        /// null. A locale with no hyphen yields the empty string, and a null or empty locale yields
        /// null.
        /// </summary>
        public static string GetParentLocale(string locale)
        {
            if (locale == null || locale.Length == 0)
            {
                return null;
            }
            int idx = locale.LastIndexOf('-');
            if (idx < 0)
            {
                return "";
            }

            return locale.Substring(0, idx);
        }


        /// <summary>
        /// A file qualifies as the rulebase core only when it ends in ".xml" and a file with the
        /// same root plus ".metadata" also exists. For example, "Benefits.xml" next to
        /// "Benefits.metadata" gives "Benefits", while a lone "Benefits-functions.xml" is ignored.
        /// It throws when no file qualifies, and also when more than one does.
        /// </summary>
        public static string GetRulebaseName(FilesContainer container)
        {
            string[] files = container.GetFiles();
            string candidate = null;
            for (int i = 0; i < files.Length; ++i)
            {
                string currentRoot = null;
              
                if (files[i].EndsWith(RulebaseLoader.CORE_XML_EXT))
                {
                    // The 4 is the length of CORE_XML_EXT, so this must change if that extension
                    // changes.
                    currentRoot = files[i].Substring(0, files[i].Length - 4);
                    string required = new StringBuffer().Append(currentRoot).Append(RulebaseLoader.META_DATA_XML_EXT).ToString();
                    if (container.HasFile(required))
                    {
                        if (candidate != null)
                        {
                            throw new Oracle.Determinations.Engine.Exceptions.RulebaseLoadException("Multiple rulebases found in container");
                        }
                        candidate = currentRoot;
                    }
                }
            }
            if (candidate == null)
            {
                throw new Oracle.Determinations.Engine.Exceptions.RulebaseLoadException("No rulebase found");
            }
            return candidate;
        }

        /// <summary>
        /// Only interface files at the container root count, because any name containing '/' is
        /// skipped. For example, "modules/tax.xface" does not trigger module resolution.
        /// </summary>
        private static bool HasModuleDependencies(FilesContainer container)
        {
            string[] files = container.GetFiles();
            for (int i = 0; i < files.Length; ++i)
            {
                if (files[i].EndsWith(RulebaseLoader.MODULE_INTERFACE_EXT)
                  && !Oracle.Determinations.Util.StringUtils.Contains(files[i], "/"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any IOException is rethrown as a RulebaseLoadException with the cause attached. The
        /// finally block closes the zip stream whether loading succeeds or fails, and any error
        /// raised while closing is discarded so it cannot hide the real result.
        /// </summary>
        public static FilesContainer CreateUnifiedRulebase(InputStream zipStream, ModuleResolver resolver)
        {
            try
            {
               FilesContainerWithZip zipContainer = new FilesContainerWithZip(zipStream);
               FilesContainer unified;
                if (HasModuleDependencies(zipContainer))
                {
                    // A resolver is needed only when root-level interface files exist; archives
                    // without them are returned as the plain zip container.
                    if (resolver == null)
                    {
                        throw new Oracle.Determinations.Engine.Exceptions.UnsatisfiedModuleDependencyException("Rulebase contains module dependencies but no resolver was supplied");
                    }
                    unified = Local.Modules.ModuleLoader.CreateUnifiedRulebase(zipContainer, resolver);
                }
                else
                {
                    unified = zipContainer;
                }
                return unified;
            }
            catch (Oracle.Determinations.Masquerade.IO.IOException ioe)
            {
                throw new Oracle.Determinations.Engine.Exceptions.RulebaseLoadException("Can not load rulebase from zip archive: " + ioe.Message, ioe);
            }
            finally
            {
                try
                {
                    zipStream.Close();
                }
                catch (System.Exception)
                {
                }
            }
        }


        /// <summary>
        /// Steps run in a fixed order because later steps use earlier results. Custom functions
        /// must exist before the core XML is parsed, since they are passed into it. Base name,
        /// class loader, metadata, sentence text and configuration are all set before the listeners
        /// see the rulebase. IO failures are wrapped in a RulebaseLoadException that names the base
        /// file.
        /// </summary>
        public static LocalRulebase LoadRulebase(FilesContainer container)
        {

            string[] allfiles = container.GetFiles();
            string baseName = GetRulebaseName(container);
            string coreFileName = baseName + CORE_XML_EXT;
            if (!container.HasFile(coreFileName))
            {
                throw new Oracle.Determinations.Engine.Exceptions.RulebaseLoadException("Expected rulebase file called " + coreFileName);
            }
            try
            {
                // Load in any custom code
                Oracle.Determinations.Util.PlatformClassLoader classLoader = CreateClassLoader(container);
                Map customFunctions = LoadCustomFunctions(classLoader, container, baseName);

                LocalRulebase rulebase = RulebaseCoreLoader.LoadFromXml(container.GetFile(coreFileName), customFunctions);

                rulebase.SetBaseFileName(baseName);
                rulebase.SetCustomClassLoader(classLoader);

                // Sentence text files are matched on lowercased names, so the base name's case in
                // those files does not matter.
                string lowerBaseName = baseName.ToLower();
                if (container.HasFile(baseName + META_DATA_XML_EXT))
                {
                    rulebase.SetRuleMetadata(MetadataLoader.LoadMetadata(container.GetFile(baseName + META_DATA_XML_EXT), rulebase));
                }
                for (int i = 0; i < allfiles.Length; ++i)
                {
                    string file = allfiles[i];
                    string lfile = file.ToLower();
                    // With base "Benefits", a file such as "benefits.en-GB.stxt" is added as
                    // locale text. "Benefits.stxt", whose name is exactly the base name plus the
                    // extension, is also made the default.
                    if (lfile.StartsWith(lowerBaseName + ".") && lfile.EndsWith(SENTENCE_TEXT_EXTENSION))
                    {
                        SentenceText st = SentenceTextLoader.LoadSentenceText(container.GetFile(file), rulebase);
                        rulebase.AddLocaleSentenceText(st);
                        if (lfile.Equals(new StringBuffer().Append(lowerBaseName).Append(SENTENCE_TEXT_EXTENSION).ToString()))
                        {
                            // This is the default locale
                            rulebase.SetDefaultSentenceText(st);
                            // The default sentence text's language locale fills the region only
                            // when the rulebase has no non-blank region yet, so a region set
                            // earlier wins.
                            SetRegionIfMissing(rulebase, st.GetLanguageLocale());
                        }
                    }
                }
                // The configuration is optional; a null result leaves the rulebase's existing
                // configuration untouched.
                EngineConfiguration config = EngineConfiguration.GetEngineConfiguration(container, baseName, classLoader);
                if (config != null)
                {
                    rulebase.SetConfiguration(config);
                }
                // Listeners load last, so each listener's Initialize sees the rulebase with
                // metadata, sentence text and configuration already set.
                LoadRulebaseListeners(classLoader, container, rulebase);
                return rulebase;
            }
            catch (Oracle.Determinations.Masquerade.IO.IOException ioe)
            {
                throw new Oracle.Determinations.Engine.Exceptions.RulebaseLoadException("Can not load rulebase '" + baseName + "': " + ioe.Message, ioe);
            }
		}

        /// <summary>
        /// Every file whose name starts with "lib/" and ends with ".dll" is added, including ones
        /// in deeper folders such as "lib/ext/a.dll". An IO failure on any library stops loading
        /// with a RuntimeException that names the file.
        /// </summary>
        private static Oracle.Determinations.Util.PlatformClassLoader CreateClassLoader(FilesContainer container)
        {
            Oracle.Determinations.Util.PlatformClassLoader classLoader = new Oracle.Determinations.Util.PlatformClassLoader();
            
            string[] allfiles = container.GetFiles();
            for (int i = 0; i < allfiles.Length; i++) // for each binary lib
                if (allfiles[i].StartsWith("lib/") && allfiles[i].EndsWith(".dll"))
                try
                {
                    classLoader.AddLibrary(container, allfiles[i]);
                }
                catch (Oracle.Determinations.Masquerade.IO.IOException e)
                {
                    throw new RuntimeException("Unable to load custom code library '" + allfiles[i] + "'", e);
                }

            return classLoader;
        }


        /// <summary>
        /// Reads "&lt;base&gt;-functions.xml" into a map from function name to declaration. If that
        /// file is absent, the map is returned empty. Activate and Deactivate bracket the whole
        /// parse, and the finally block deactivates the loader even when parsing or a custom
        /// constructor throws.
        /// </summary>
        private static Map LoadCustomFunctions(Oracle.Determinations.Util.PlatformClassLoader classLoader, FilesContainer container, string baseName)
        {
            Map customFunctions = new HashMap();

            classLoader.Activate();
            try
            {
                string filename = baseName + "-functions.xml";
                if (container.HasFile(filename))
                {
                    try
                    {
                        Oracle.Determinations.Util.Xml.XMLWalker walker = new Oracle.Determinations.Util.Xml.XMLWalker(container.GetFile(filename));
                        walker.EnterRequiredElement("functions");
                        // Each function's children are consumed as consecutive runs of arg, then
                        // handler, then property elements. The return type is converted at once,
                        // while argument type names are held as strings until later.
                        while (walker.EnterElement("function"))
                        {
                            string functionName = walker.GetAttribute("name");
                            CustomFunction customFunction = null;
                            sbyte returnType = Oracle.Determinations.Engine.HaleyType.FromString(walker.GetAttribute("return-type"));
                            List argumentTypes = new ArrayList();
                            while (walker.EnterElement("arg"))
                            {
                                argumentTypes.Add(walker.GetAttribute("type"));
                                walker.LeaveElement();
                            }

                            string className;
                            // Only handlers whose platform attribute is exactly "dotnet" create an
                            // instance. When several such handlers appear, each one creates an
                            // instance and the last one is kept.
                            while (walker.EnterElement("handler"))
                            {
                                if (walker.GetAttribute("platform").Equals("dotnet"))
                                    {
                                        className = walker.GetAttribute("class");
                                        try
                                        {
                                             customFunction = (CustomFunction)classLoader.NewInstance(className);
                                        }
                                        catch (System.Exception t)
                                        {
                                            throw new CustomComponentException("Unable to create instance of " + className, t);

                                        }
                                   }
                                walker.LeaveElement();
                            }
                            Map props = new HashMap();
                            while (walker.EnterElement("property"))
                            {
                                props.Put(walker.GetAttribute("name"), walker.GetAttribute("value"));
                                walker.LeaveElement();
                            }
                            // Initialize receives a read-only view of the properties plus the
                            // container, and it runs before the declaration is built. A function
                            // without a dotnet handler is still declared, with a null
                            // implementation.
                            if (customFunction != null)
                            {
                                try
                                {
                                    customFunction.Initialize(Collections.UnmodifiableMap(props), container);
                                }
                                catch (System.Exception exc)
                                {
                                    throw new CustomComponentException("Initialisation failed for custom function " + functionName, exc);
                                }
                            }
                            // Argument types keep their declared order. For example, args "number"
                            // then "text" become a two-element array converted in that order.
                            sbyte[] argTypes = new sbyte[argumentTypes.Size()];
                            for (int i = 0; i < argumentTypes.Size(); ++i)
                            {
                                argTypes[i] = Oracle.Determinations.Engine.HaleyType.FromString((string)argumentTypes.Get(i));
                            }
                            CustomFunctionDeclaration customDec = new CustomFunctionDeclaration(functionName, returnType, argTypes, customFunction, classLoader);

                            customFunctions.Put(functionName, customDec);

                            walker.LeaveElement();
                        }
                        walker.LeaveElement();
                    }
                    catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xse)
                    {
                        throw new RuntimeException("Unable to load rulebase custom function definitions", xse);
                    }
                }
            }
            finally
            {
                classLoader.Deactivate();
            }

            return customFunctions;
        }


        /// <summary>
        /// Prefers "&lt;base&gt;-listeners.xml" and falls back to the shared
        /// "rulebase-listeners.xml". When neither file exists, nothing is loaded and the class
        /// loader is never activated.
        /// </summary>
        private static void LoadRulebaseListeners(Oracle.Determinations.Util.PlatformClassLoader classLoader, FilesContainer container, LocalRulebase rulebase)
        {
            string filename = rulebase.GetBaseFileName() + "-listeners.xml";
            if (!container.HasFile(filename))
            {
                filename = "rulebase-listeners.xml";
            }
            if (container.HasFile(filename))
            {
                classLoader.Activate();
                try
                {
                    Oracle.Determinations.Util.Xml.XMLWalker walker = new Oracle.Determinations.Util.Xml.XMLWalker(container.GetFile(filename));
                    walker.EnterRequiredElement("listeners");

                    while (walker.EnterElement("listener"))
                    {
                        RulebaseListener listener = null;
                        string className = null;

                        // className keeps the last dotnet handler's class so the initialisation
                        // error below can name it. As with functions, a later dotnet handler
                        // replaces an earlier instance.
                        while (walker.EnterElement("handler"))
                        {
                            // .NET bindings only ...
                            if (walker.GetAttribute("platform").Equals("dotnet"))
                            {


                                className = walker.GetAttribute("class");
                                try
                                {
                                    listener = (RulebaseListener)classLoader.NewInstance(className);
                                }
                                catch (System.Exception e)
                                {
                                    throw new CustomComponentException("Unable to create instance of " + className, e);
                                }

                            }
                            walker.LeaveElement();
                        }

                        Map props = new HashMap();
                        while (walker.EnterElement("property"))
                        {

                            props.Put(walker.GetAttribute("name"), walker.GetAttribute("value"));
                            walker.LeaveElement();

                        }

                        // Unlike custom functions, a listener with no dotnet handler is dropped
                        // entirely rather than registered. Each listener is initialised with the
                        // rulebase, its read-only properties and the container before it is added.
                        if (listener != null)
                        {
                            try
                            {
                                listener.Initialize(rulebase, Collections.UnmodifiableMap(props), container);
                            }
                            catch (System.Exception exc)
                            {
                                throw new CustomComponentException("Initialisation failed for rulebase listener " + className, exc);
                            }
                            rulebase.AddRulebaseListener(listener);
                        }
                        walker.LeaveElement();
                    }
                    walker.LeaveElement();
                }
                catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xse)
                {
                    throw new RuntimeException("Unable to load rulebase plugins", xse);
                }
                finally
                {
                    classLoader.Deactivate();
                }
            }
        }


        /// <summary>
        /// A region consisting only of whitespace counts as missing and is overwritten.
        /// </summary>
        private static void SetRegionIfMissing(LocalRulebase rulebase, string region)
        {
            if (rulebase.GetRegion() == null || rulebase.GetRegion().Trim().Length == 0)
            {
                rulebase.SetRegion(region);
            }
        }

        /// <summary>
        /// Joins the underscore-separated tokens with hyphens, so "en_GB" becomes "en-GB", the form
        /// GetParentLocale splits on. A string without underscores comes back unchanged, and null
        /// yields null.
        /// </summary>
        public static string GetNormalizedLocaleString(string locale)
        {
            if (locale == null)
            {
                return null;
            }
            StringTokenizer tok = new StringTokenizer(locale, "_");
            StringBuffer sb = new StringBuffer(locale.Length);
            int ntoks = 0;
            while (tok.HasMoreTokens())
            {
                if (ntoks > 0)
                {
                    sb.Append('-');
                }
                sb.Append(tok.NextToken());
                ntoks++;
            }
            return sb.ToString();
        }
    }
}
