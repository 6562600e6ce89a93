using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Util;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Engine.Local.IO;

namespace Oracle.Determinations.Engine {
    /// <summary>
    /// Single process-wide engine that loads rulebases and numbers sessions.
    /// </summary>
    public sealed class Engine {
        public static readonly Engine INSTANCE = new Engine();
        protected internal long m_SessionId;

        private Engine() : base() {
            // Session ids start at 1 and only increase for the life of the process.
            m_SessionId = 1;
        }

        /// <summary>
        /// Read a rulebase from the filesystem.
        /// </summary>
        ///<param name="path">fileName include path</param>
        ///<returns>the Rulebase</returns>

        public Rulebase GetRulebase(string path) {
            File f = new File(path);

            // Relative paths resolve against the current directory, and modules resolve against
            // the file's parent folder.
            if (!f.IsAbsolute()) {
                f = f.GetAbsoluteFile();
            }

            if (!f.Exists()) {
                throw new RulebaseLoadException("Rulebase file '" + f.GetAbsolutePath() + "' does not exist.");
            }

            FileInputStream inp = null;

            try {
                inp = new FileInputStream(f);
                //need to load all files
                FilesContainer fc = RulebaseLoader.CreateUnifiedRulebase(inp, new FileModuleResolver(f.GetParent()));
                return RulebaseLoader.LoadRulebase(fc);
            } catch (IOException e) {
                throw new RulebaseLoadException("Can not load rulebase '" + path + "': " + e.Message, e);
            } finally {
                // Errors while closing are swallowed so they do not hide the result or the load
                // exception.
                try {
                    if (inp != null) {
                        inp.Close();
                    }
                } catch (System.Exception ee) {
                }
            }
        }

        /// <summary>
        ///Read a rulebase from the filesystem.
        /// </summary>
        ///<param name="path">fileName include path</param>
        ///<param name="moduleResolver">a ModuleResolver</param>
        ///<returns>the Rulebase</returns>

        public Rulebase GetRulebase(string path, ModuleResolver moduleResolver) {
            File f = new File(path);

            if (!f.IsAbsolute()) {
                f = f.GetAbsoluteFile();
            }

            if (!f.Exists()) {
                throw new RulebaseLoadException("Rulebase file '" + f.GetAbsolutePath() + "' does not exist.");
            }

            FileInputStream inp = null;

            try {
                inp = new FileInputStream(f);
                FilesContainer files = RulebaseLoader.CreateUnifiedRulebase(inp, moduleResolver);
                return RulebaseLoader.LoadRulebase(files);
            } catch (IOException e) {
                throw new RulebaseLoadException("Can not load rulebase '" + path + "': " + e.Message, e);
            } finally {
                try {
                    if (inp != null) {
                        inp.Close();
                    }
                } catch (System.Exception ee) {
                }
            }
        }


        /// <summary>
        /// Read a rulebase from a zip stream.
        /// </summary>
        ///<param name="zipStream">a stream containing a rulebase</param>
        ///<returns>the Rulebase</returns>

        public Rulebase GetRulebase(InputStream zipStream) {
            // With no module resolver the stream must hold everything the rulebase needs.
            FilesContainer fc = RulebaseLoader.CreateUnifiedRulebase(zipStream, null);
            return RulebaseLoader.LoadRulebase(fc);
        }

        ///<summary>
        /// Read a rulebase from a zip stream.
        /// </summary>
        /// <param name="zipStream">a stream containing a rulebase</param>
        ///<param name="moduleResolver">a ModuleResolver</param>
        ///<returns>the Rulebase</returns>

        public Rulebase GetRulebase(InputStream zipStream, ModuleResolver moduleResolver) {
            FilesContainer files = RulebaseLoader.CreateUnifiedRulebase(zipStream, moduleResolver);
            return RulebaseLoader.LoadRulebase(files);
        }

        /// <summary>
        /// Get the version of the engine.
        /// </summary>
        ///<returns>the version</returns>

        public string GetVersion() {
            return LocalVersion.VERSION_ID;
        }

        ///<summary>
        /// Create a new session. Alias to createSession(rulebase,null)
        /// </summary>
        ///<param name="rulebase">the rulebase to create the session with</param>
        ///<returns>the Session</returns>

        public Session CreateSession(Rulebase rulebase) {
            string locale = null;
            return CreateSession(rulebase, locale);
        }

        /// <summary>
        /// Create a new session
        /// </summary>
        /// <param name="rulebase">the rulebase to create the session with</param>
        /// <param name="locale">locale such as "en_US" or null</param>
        /// <returns>the Session</returns>
        public Session CreateSession(Rulebase rulebase, string locale) {
            // Only rulebases loaded by this engine are accepted; other implementations fail this
            // cast.
            LocalRulebase localRulebase = (LocalRulebase)rulebase;
            locale = RulebaseLoader.GetNormalizedLocaleString(locale);

            LocalSession session;

            // Generate a new session id and create session
            string sessionId;
            // The lock makes concurrent callers get distinct ids.
            lock (this) {
                sessionId = Long.ToString(this.m_SessionId++);
            }

            EngineLoggingManager.INSTANCE.LogSessionCreate(sessionId);
            session = new LocalSession(localRulebase, locale, sessionId);

            //inform listeners
            PlatformClassLoader.Activate(localRulebase.GetCustomClassLoader());
            Iterator listeners = localRulebase.GetRulebaseListeners().Iterator();
            try {
                while (listeners.HasNext()) {
                    RulebaseListener listener = (RulebaseListener)listeners.Next();
                    listener.SessionCreated(session);
                }
            } finally {
                PlatformClassLoader.Deactivate(localRulebase.GetCustomClassLoader());
            }
            return session;
        }

        public bool IsLoggingEnabled() {
            return EngineLoggingManager.IsLogging();
        }

        public void SetLoggingEnabled(bool enabled) {
            EngineLoggingManager.SetLogging(enabled);
        }

        /// <summary>
        /// Gets the time zone in which the engine is defaulted to run, override in Decisionpoint #getTimeZone()
        /// </summary>
        public TimeZone GetTimeZone() {
            return TimeZone.GetDefault();
        }

        ///<summary>
        /// Import a session.
        /// </summary>
        ///<param name="session">the session to import into</param>
        ///<param name="stream">the XML stream to read from</param>

        public void ImportSessionData(Session session, XMLStreamReader stream) {
            // XML stream errors are wrapped as XDSException so callers handle one exception type.
            try {
                SessionImportUtils.ImportSession(session, stream);
            } catch (XMLStreamException e) {
                throw new XDSException("Failed to import session: " + e.Message, e);
            }
        }

        /// <summary>
        /// Export a session
        /// </summary>
        /// <param name="session">the session to export from</param>
        /// <param name="stream">the XML stream to write to</param>
        /// <param name="verbose">include metadata if TRUE</param>
        public void ExportSessionData(Session session, XMLStreamWriter stream, bool verbose) {
            try {
                new SessionExporter(verbose).WriteSessionData(stream, session);
            } catch (XMLStreamException e) {
                throw new XDSException("Failed to export session: " + e.Message, e);
            }
        }
    }
}
