/*
 * Checks that code named by a rulebase or its config runs inside the engine. The checked cases are
 * custom functions loaded from a DLL packed into the rulebase zip, a legacy function handler, a
 * formatter, inferencing and rulebase listeners, log4net tracing, and a load that fails on a class
 * it cannot find. BuildLibrary compiles the function DLL with the dotnet CLI at most once per test
 * run. Load zips a data folder, plus any replaced or added entries, in memory and hands the bytes
 * to the shared Engine.INSTANCE. Infer sets one number on the global instance, runs Think and
 * reads back a goal. The second namespace holds the extension classes that the data folders' XML
 * names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Tests.EngineExtensions;
using Xunit;
using MBoolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using MDouble = Oracle.Determinations.Masquerade.Lang.Double;

namespace Tests
{
    public class EngineExtensionTests
    {
        /// <summary>
        /// Root of the test data copied into the test output. Each test loads a subfolder of it as
        /// one rulebase.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data", "engine", "extensions");

        // lib/TestFunctions.dll, built once from data/engine/extensions/customlib against the engine in the test output.
        private static readonly Lazy<byte[]> Library = new Lazy<byte[]>(BuildLibrary);

        /// <summary>
        /// The sources are copied to a fresh GUID-named temp folder, so parallel or repeated runs
        /// never build into the same place. Lazy calls this factory once and caches the result, and
        /// with the default thread-safety mode it also caches a thrown exception. A failed build
        /// therefore fails every test that reads Library with the same message.
        /// </summary>
        private static byte[] BuildLibrary()
        {
            string dir = Path.Combine(Path.GetTempPath(), "engine-ext-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            foreach (var f in Directory.GetFiles(Path.Combine(Data, "customlib")))
                System.IO.File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            // DOTNET_HOST_PATH names the host running the tests when that variable is set;
            // otherwise plain "dotnet" is resolved from the PATH.
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = dir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // -nodeReuse:false and --disable-build-servers stop the build from leaving MSBuild or
            // compiler server processes running after the child exits. EngineDir passes the test
            // output folder to the project as an MSBuild property.
            foreach (var a in new[] { "build", "-c", "Release", "-o", "out", "-nodeReuse:false", "--disable-build-servers",
                                      "-p:EngineDir=" + AppContext.BaseDirectory })
                psi.ArgumentList.Add(a);
            // Suppresses the CLI's first-run banner and telemetry, so the captured output holds
            // only build messages.
            psi.Environment["DOTNET_NOLOGO"] = "1";
            psi.Environment["DOTNET_CLI_TELEMETRY_OPTOUT"] = "1";
            using (var p = Process.Start(psi))
            {
                // Stdout is drained asynchronously while stderr is read on this thread. If both
                // were read synchronously one after the other, the child could block on a full
                // pipe that nobody was reading, and both processes would hang.
                var output = p.StandardOutput.ReadToEndAsync();
                var error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // Both streams go into the assertion message, so a compiler error appears in the
                // test failure itself.
                Assert.True(p.ExitCode == 0, "building TestFunctions.dll failed:\n" + output.Result + error);
            }
            // The bytes are read into memory before the folder is deleted. Tests then add them to
            // the zip as an entry, never as a file path.
            byte[] dll = System.IO.File.ReadAllBytes(Path.Combine(dir, "out", "TestFunctions.dll"));
            Directory.Delete(dir, true);
            return dll;
        }

        // The rulebase folder's files plus extra entries, zipped with UTF-8 entry names as the engine reads them.
        private static Rulebase Load(string folder, IDictionary<string, byte[]> extra = null)
        {
            // Entries are keyed by file name alone. An extra entry with the same key replaces the
            // folder's file (used to swap in an edited XML), and a key holding a slash adds a file
            // inside a subfolder of the zip.
            var files = Directory.GetFiles(Path.Combine(Data, folder))
                .ToDictionary(Path.GetFileName, System.IO.File.ReadAllBytes);
            foreach (var e in extra ?? new Dictionary<string, byte[]>())
                files[e.Key] = e.Value;
            var ms = new MemoryStream();
            // leaveOpen is true so that disposing the archive, which writes the zip's central
            // directory, does not close ms before ToArray reads it.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true, Encoding.UTF8))
                foreach (var f in files)
                    using (var s = zip.CreateEntry(f.Key).Open())
                        s.Write(f.Value, 0, f.Value.Length);
            // The engine reads a stream abstraction of its own, so the finished bytes are wrapped
            // in a new MemoryStream inside an InputStreamAdapter.
            return Engine.INSTANCE.GetRulebase(new InputStreamAdapter(new MemoryStream(ms.ToArray())));
        }

        /// <summary>
        /// Works only on attributes of the "global" entity. The input is always set as a number
        /// (MDouble), and the goal's raw engine value is returned for the caller to cast.
        /// </summary>
        private static object Infer(Rulebase rb, Session s, string input, double value, string goal)
        {
            var g = s.GetGlobalEntityInstance();
            rb.GetAttribute(input, "global").SetValue(g, new MDouble(value));
            s.Think();
            return rb.GetAttribute(goal, "global").GetValue(g);
        }

        /// <summary>
        /// The DLL is placed under lib/ in the zip, where the functions rulebase declares it. A
        /// price of 100 must infer a gross of 120, compared to 9 decimal places.
        /// </summary>
        [Fact]
        public void CustomFunctionFromRulebaseLibraryComputesValue()
        {
            var rb = Load("functions", new Dictionary<string, byte[]> { ["lib/TestFunctions.dll"] = Library.Value });
            var gross = (MDouble)Infer(rb, Engine.INSTANCE.CreateSession(rb), "price", 100, "gross");
            Assert.Equal(120.0, gross.DoubleValue(), 9);
        }

        /// <summary>
        /// Here the same DLL sits under ext/ and is reached through a handler named in config, not
        /// through a function declaration. 21 doubles to 42.
        /// </summary>
        [Fact]
        public void LegacyCustomFunctionHandlerFromConfigComputesValue()
        {
            var rb = Load("legacy", new Dictionary<string, byte[]> { ["ext/TestFunctions.dll"] = Library.Value });
            var doubled = (MDouble)Infer(rb, Engine.INSTANCE.CreateSession(rb), "price", 21, "doubled");
            Assert.Equal(42.0, doubled.DoubleValue(), 9);

            // The handler throws for a function it does not know, and Think reports that.
            var unknown = System.IO.File.ReadAllText(Path.Combine(Data, "legacy", "Legacy.xml")).Replace("Twice", "Thrice");
            // Replacing Twice with Thrice leaves the load working. The handler only fails when
            // Think calls it, and the engine wraps its exception, so the message is checked on
            // InnerException.
            rb = Load("legacy", new Dictionary<string, byte[]> { ["ext/TestFunctions.dll"] = Library.Value, ["Legacy.xml"] = Encoding.UTF8.GetBytes(unknown) });
            var e = Assert.Throws<CustomComponentException>(() => Infer(rb, Engine.INSTANCE.CreateSession(rb), "price", 21, "doubled"));
            Assert.Contains("unknown function Thrice", e.InnerException.Message);
        }

        /// <summary>
        /// One Infer means one Think, so the single counting listener must have seen exactly one
        /// begin and one end. The formatted goal "yes" shows the config's YesNoFormatter was chosen
        /// for the boolean goal.
        /// </summary>
        [Fact]
        public void ConfigFormatterAndInferencingListenerAreUsedBySessions()
        {
            var rb = Load("config");
            var s = Engine.INSTANCE.CreateSession(rb);
            Assert.Equal(MBoolean.TRUE, Infer(rb, s, "input", 15, "goal"));
            Assert.Equal("yes", rb.GetAttribute("goal", "global").GetFormattedValue(s.GetGlobalEntityInstance()));
            var listener = Assert.IsType<CountingInferencingListener>(Assert.Single(s.GetInferencingListeners()));
            Assert.Equal((1, 1), (listener.Begun, listener.Ended));
        }

        [Fact]
        public void RulebaseListenerSeesSessionsEventsAndUserChanges()
        {
            var rb = Load("listeners");
            // The listener is built during load, before any session exists, and receives the tag
            // from its properties.
            var listener = Assert.IsType<RecordingRulebaseListener>(Assert.Single(((LocalRulebase)rb).GetRulebaseListeners().ToArray()));
            Assert.Equal("audit", listener.Tag);
            var s = Engine.INSTANCE.CreateSession(rb);
            // Creating the session is what triggers SessionCreated, which attaches the listener to
            // the session.
            Assert.Same(s, Assert.Single(listener.Sessions));

            Infer(rb, s, "input", 15, "goal");
            // Only the value set through Infer is a user change, and the number renders as "15.0".
            // The inferred goal reaches InferredAttribute, which records nothing.
            Assert.Equal(new[] { "input=15.0" }, listener.UserChanges);
            Assert.Equal(new[] { "notify: big input" }, listener.Events);
        }

        [Fact]
        public void LoggingEnabledTracesThinkingThroughLog4net()
        {
            var rb = Load("config");
            // The engine's logger type lives in its own assembly, so its log4net repository is
            // looked up through that assembly rather than the default one.
            var repository = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(Org.Apache.Log4j.Logger).Assembly);
            var appender = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(repository, appender);
            // The logging flag and the root appender belong to the shared Engine.INSTANCE and
            // log4net repository. The finally block restores both even if Infer throws, so later
            // tests do not log into this appender.
            Engine.INSTANCE.SetLoggingEnabled(true);
            try
            {
                Infer(rb, Engine.INSTANCE.CreateSession(rb), "input", 15, "goal");
            }
            finally
            {
                Engine.INSTANCE.SetLoggingEnabled(false);
                repository.Root.RemoveAppender(appender);
            }
            var messages = appender.GetEvents().Select(e => e.LoggerName + ": " + e.RenderedMessage).ToList();
            // Requires at least one message from the session logger that names the goal attribute.
            Assert.Contains(messages, m => m.StartsWith("com.oracle.determinations.engine.Session:") && m.Contains("goal"));
        }

        [Fact]
        public void DeclaredClassThatCannotBeFoundFailsTheLoad()
        {
            // No DLL entry is added either. The renamed class cannot be resolved, and unlike the
            // legacy case the failure happens at load, with the missing class name in the message.
            var functions = System.IO.File.ReadAllText(Path.Combine(Data, "functions", "Functions-functions.xml"))
                .Replace("TestFunctions.AddTax", "TestFunctions.Missing");
            var e = Assert.Throws<CustomComponentException>(() =>
                Load("functions", new Dictionary<string, byte[]> { ["Functions-functions.xml"] = Encoding.UTF8.GetBytes(functions) }));
            Assert.Contains("TestFunctions.Missing", e.Message);
        }
    }
}

namespace Tests.EngineExtensions
{
    // Named by config/Config-config.xml: formats booleans as yes/no.
    public class YesNoFormatter : Formatter
    {
        /// <summary>
        /// Ignores its configuration properties.
        /// </summary>
        public void Initialize(Map properties) { }
        /// <summary>
        /// The engine only asks this formatter to format boolean values.
        /// </summary>
        public bool CanFormatType(sbyte type) => type == HaleyType.BOOLEAN;
        public bool CanFormatTemporal() => false;
        /// <summary>
        /// An unknown (null) value renders as "unknown". Any other value must be an MBoolean or the
        /// cast throws.
        /// </summary>
        public string GetFormattedValue(sbyte type, object value, RBAttr attr) =>
            value == null ? "unknown" : ((MBoolean)value).BooleanValue() ? "yes" : "no";
    }

    // Named by config/Config-config.xml: counts inferencing runs.
    public class CountingInferencingListener : InferencingListener
    {
        /// <summary>
        /// Public counters read by the test after Think. One Think raises each by one.
        /// </summary>
        public int Begun, Ended;
        public void BeginInferencing(InferencingEvent e) => Begun++;
        public void RuleInferenced(InferencingEvent e) { }
        public void EndInferencing(InferencingEvent e) => Ended++;
    }

    // Named by listeners/rulebase-listeners.xml: listens on every session it is told of.
    public class RecordingRulebaseListener : RulebaseListener, InferencingListener, AttributeChangeListener
    {
        /// <summary>
        /// Filled from the "tag" property in Initialize, so it stays null until the engine loads
        /// the rulebase.
        /// </summary>
        public string Tag;
        public readonly List<Session> Sessions = new List<Session>();
        public readonly List<string> Events = new List<string>();
        public readonly List<string> UserChanges = new List<string>();

        public void Initialize(Rulebase rb, Map properties, FilesContainer files) => Tag = (string)properties.Get("tag");

        /// <summary>
        /// Registers this one object on every session the rulebase creates. Events and changes from
        /// all sessions therefore collect in the same shared lists.
        /// </summary>
        public void SessionCreated(Session session)
        {
            Sessions.Add(session);
            session.AddInferencingListener(this);
            session.AddAttributeChangeListener(this);
        }

        public void BeginInferencing(InferencingEvent e) { }
        /// <summary>
        /// Records the rule event's name and its parameters joined by ": ", for example "notify:
        /// big input".
        /// </summary>
        public void RuleInferenced(InferencingEvent e) => Events.Add(e.GetName() + ": " + e.GetParameters());
        public void EndInferencing(InferencingEvent e) { }
        /// <summary>
        /// Records each user-set value as attribute name, "=", and the value's string form.
        /// </summary>
        public void UserChangedAttribute(AttributeChangeEvent e) => UserChanges.Add(e.GetAttribute().GetName() + "=" + e.GetValue());
        public void InferredAttribute(AttributeChangeEvent e) { }
    }
}
