/*
 * Tests the rules engine on rulebases built from files under data/engine in the test output
 * folder. The module tests use a root Payroll that uses a Tax module, sometimes also through Mid.
 * They check that modules merge into one rulebase, are merged once when reached twice, and are
 * rejected when missing or when their interface changed. The temporal tests use one rulebase with
 * change-point values, a related job entity and an order on payments. Module zips are written to a
 * new temp folder per test, and Dispose deletes these folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Modules;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Xunit;
using MBoolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using MDouble = Oracle.Determinations.Masquerade.Lang.Double;
using MList = Oracle.Determinations.Masquerade.Util.ArrayList;

namespace Tests
{
    public class EngineModuleTemporalTests : IDisposable
    {
        /// <summary>
        /// AppContext.BaseDirectory is the test output folder, so the data files must be copied
        /// there for the tests to find them.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data", "engine");

        /// <summary>
        /// Every folder that ModuleFolder makes is recorded here, and Dispose deletes each one with
        /// its contents.
        /// </summary>
        private readonly List<string> m_Folders = new List<string>();

        public void Dispose()
        {
            foreach (var dir in m_Folders)
                Directory.Delete(dir, true);
        }

        // A folder's files as a rulebase zip with UTF-8 entry names (flag bit 11), as the engine reads it.
        private static byte[] Zip(string folder, IDictionary<string, string> replaced = null)
        {
            // leaveOpen is true so the memory stream is still usable after the archive is
            // disposed. Disposing the archive writes the zip's directory, so ToArray must run
            // after the using block.
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true, Encoding.UTF8))
                foreach (var f in Directory.GetFiles(Path.Combine(Data, folder)))
                    using (var w = zip.CreateEntry(Path.GetFileName(f)).Open())
                        w.Write(replaced != null && replaced.TryGetValue(Path.GetFileName(f), out var text)
                            ? Encoding.UTF8.GetBytes(text) : System.IO.File.ReadAllBytes(f));
            return ms.ToArray();
        }

        // The root Payroll.zip and, unless left out, its module Tax.rmod in a fresh folder; the
        // module's own interface can be replaced to differ from what the root expects.
        private string ModuleFolder(bool withModule = true, string moduleInterface = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "modules-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            m_Folders.Add(dir);
            // The root and its module sit side by side in one folder. The missing-module test
            // expects the error to name Tax.rmod.
            System.IO.File.WriteAllBytes(Path.Combine(dir, "Payroll.zip"), Zip(Path.Combine("modules", "Payroll")));
            if (withModule)
                System.IO.File.WriteAllBytes(Path.Combine(dir, "Tax.rmod"), Zip(Path.Combine("modules", "Tax"),
                    moduleInterface == null ? null : new Dictionary<string, string> { ["Tax.xrbd"] = moduleInterface }));
            return dir;
        }

        /// <summary>
        /// The temporal rulebase is loaded from a stream, and the zip is rebuilt on each call.
        /// </summary>
        private static Rulebase Temporal() =>
            Engine.INSTANCE.GetRulebase(new InputStreamAdapter(new MemoryStream(Zip("temporal"))));

        /// <summary>
        /// Tests compare the resulting text with dates such as "2024-03-01".
        /// </summary>
        private static string Day(object date) =>
            ChangePointDate.FromEngineDate((Oracle.Determinations.Masquerade.Util.Date)date).ToString();

        [Fact]
        public void ModuleIsCombinedIntoOneVirtualRulebase()
        {
            var dir = ModuleFolder();
            var rb = Engine.INSTANCE.GetRulebase(Path.Combine(dir, "Payroll.zip"));
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            rb.GetAttribute("salary", "global").SetValue(g, new MDouble(1000));
            s.Think();
            // The root's rule uses the module's tax_due; the module's unexported tax_rate is kept
            // under the module's scope (its reference follows a scope-for in the module's rule).
            Assert.Equal(800.0, ((MDouble)rb.GetAttribute("net_pay", "global").GetValue(g)).DoubleValue());
            Assert.Equal(0.2, ((MDouble)rb.GetAttribute("Tax.tax_rate", "global").GetValue(g)).DoubleValue());
            // The module's unexported attribute can only be reached by its scoped name
            // Tax.tax_rate; the bare name gives null.
            Assert.Null(rb.GetAttribute("tax_rate", "global"));

            // Builds the merged rulebase directly from the root zip and a resolver over the
            // folder. The merged files are named after the root only, with no separate module
            // files.
            var unified = ModuleLoader.CreateUnifiedRulebase(
                new FilesContainerWithZip(new FileInputStream(Path.Combine(dir, "Payroll.zip"))),
                new FileModuleResolver(dir));
            Assert.Equal(new[] { "Payroll.metadata", "Payroll.xml" }, unified.GetFiles().OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void ModuleReachedThroughTwoParentsIsMergedOnce()
        {
            // Payroll -> Tax and Payroll -> Mid -> Tax: Tax is reached twice.
            var dir = ModuleFolder();
            // The root zip gains a Mid.xface entry holding Mid's interface file, next to Mid.rmod
            // in the folder.
            System.IO.File.WriteAllBytes(Path.Combine(dir, "Mid.rmod"), Zip(Path.Combine("modules", "Mid")));
            var payroll = Path.Combine(dir, "Payroll.zip");
            // The zip is opened in Update mode with UTF-8 names. Both using blocks must close
            // before GetRulebase reads the file, or the new entry is not yet written.
            using (var zip = ZipFile.Open(payroll, ZipArchiveMode.Update, Encoding.UTF8))
            using (var w = zip.CreateEntry("Mid.xface").Open())
                w.Write(System.IO.File.ReadAllBytes(Path.Combine(Data, "modules", "Mid", "Mid.xrbd")));
            var rb = Engine.INSTANCE.GetRulebase(payroll);
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            rb.GetAttribute("salary", "global").SetValue(g, new MDouble(1000));
            s.Think();
            // net_pay is 800, the same as in the single-path test, so reaching Tax a second time
            // through Mid does not change the root's result.
            Assert.Equal(800.0, ((MDouble)rb.GetAttribute("net_pay", "global").GetValue(g)).DoubleValue());
            Assert.Equal(400.0, ((MDouble)rb.GetAttribute("double_tax", "global").GetValue(g)).DoubleValue());
        }

        [Fact]
        public void MissingModuleIsUnsatisfiedDependency()
        {
            // The exception is thrown by GetRulebase itself, before any session is created.
            var e = Assert.Throws<UnsatisfiedModuleDependencyException>(
                () => Engine.INSTANCE.GetRulebase(Path.Combine(ModuleFolder(withModule: false), "Payroll.zip")));
            Assert.Contains("Tax.rmod", e.Message);
        }

        [Fact]
        public void ModuleWhoseInterfaceDiffersIsRejected()
        {
            // Only the declared type of tax_due in the module's interface changes, from number to
            // currency. The error names the attribute whose type changed.
            var changed = System.IO.File.ReadAllText(Path.Combine(Data, "modules", "Tax", "Tax.xrbd"))
                .Replace("public-name=\"tax_due\" is-base=\"false\" type=\"number\"", "public-name=\"tax_due\" is-base=\"false\" type=\"currency\"");
            var e = Assert.Throws<UnsatisfiedModuleDependencyException>(
                () => Engine.INSTANCE.GetRulebase(Path.Combine(ModuleFolder(moduleInterface: changed), "Payroll.zip")));
            Assert.Contains("changed its type: tax_due", e.Message);
        }

        [Fact]
        public void TemporalRulesComputeOverChangePoints()
        {
            var rb = Temporal();
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            var changes = new MList();
            // income is 100 before 1 March 2024, 200 from 1 March, and 50 from 1 June.
            changes.Add(new ChangePoint(new ChangePointDate(2024, 3, 1), new MDouble(200)));
            changes.Add(new ChangePoint(new ChangePointDate(2024, 6, 1), new MDouble(50)));
            rb.GetAttribute("income", "global").SetValue(g, new TemporalValue(new MDouble(100), changes));
            // A job related to the global instance gives a rate only over its date range.
            var job = s.CreateEntityInstance(rb.GetEntity("job"), g);
            rb.GetAttribute("job_start", "job").SetValue(job, new ChangePointDate(2024, 2, 1).ToEngineDate());
            rb.GetAttribute("job_end", "job").SetValue(job, new ChangePointDate(2024, 5, 1).ToEngineDate());
            rb.GetAttribute("rate", "job").SetValue(job, new MDouble(300));
            g.MarkContainmentComplete(true, rb.GetEntity("job"));
            // 15 April falls in the 200 period, so income_today is 200.
            s.SetCurrentTime(new ChangePointDate(2024, 4, 15).ToEngineDate());
            s.Think();
            object V(string name) => rb.GetAttribute(name, "global").GetValue(g);

            Assert.Equal(200.0, ((MDouble)V("income_today")).DoubleValue());
            Assert.Equal("2024-03-01", Day(V("first_high")));
            // last_high is 2024-05-31, the day before the value drops to 50 on 1 June.
            Assert.Equal("2024-05-31", Day(V("last_high")));
            Assert.Equal(1000.0, ((MDouble)V("january_total")).DoubleValue());
            Assert.Equal(MBoolean.TRUE, V("high_all_spring"));
            Assert.Equal(MBoolean.FALSE, V("high_in_winter"));
            var high = (TemporalValue)V("high_income");
            // high_income is true from the 1 March change and false from the 1 June change.
            Assert.Equal(MBoolean.TRUE, high.ValueAtDate(new ChangePointDate(2024, 3, 1)));
            Assert.Equal(MBoolean.FALSE, high.ValueAtDate(new ChangePointDate(2024, 6, 1)));
            var fromApril = (TemporalValue)V("from_april");
            // from_april changes from false to true exactly on 1 April.
            Assert.Equal(MBoolean.FALSE, fromApril.ValueAtDate(new ChangePointDate(2024, 3, 31)));
            Assert.Equal(MBoolean.TRUE, fromApril.ValueAtDate(new ChangePointDate(2024, 4, 1)));
            var rate = (TemporalValue)V("job_rate");
            // The job runs from 1 February to 1 May, and its rate holds on 30 April but is
            // uncertain on 1 May, so the end date is not included.
            Assert.Equal(300.0, ((MDouble)rate.ValueAtDate(new ChangePointDate(2024, 4, 30))).DoubleValue());
            Assert.Same(Uncertain.INSTANCE, rate.ValueAtDate(new ChangePointDate(2024, 5, 1)));

            // Moving "now" past the last change point changes only what depends on the current date.
            s.SetCurrentTime(new ChangePointDate(2024, 7, 1).ToEngineDate());
            s.Think();
            // After moving the time, income_today follows the new date and gives 50, while
            // first_high is still 2024-03-01.
            Assert.Equal(50.0, ((MDouble)V("income_today")).DoubleValue());
            Assert.Equal("2024-03-01", Day(V("first_high")));
        }

        [Fact]
        public void OrderSortsInstancesAscendingAndDescending()
        {
            var rb = Temporal();
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            var payment = rb.GetEntity("payment");
            var amount = rb.GetAttribute("amount", "payment");
            var payee = rb.GetAttribute("payee", "payment");
            var instances = new List<EntityInstance>();
            // Three payments are made: 30 to x, and 10 each to a and b.
            foreach (var (value, name) in new[] { (30.0, "x"), (10.0, "a"), (10.0, "b") })
            {
                var ei = s.CreateEntityInstance(payment, g);
                amount.SetValue(ei, new MDouble(value));
                payee.SetValue(ei, name);
                instances.Add(ei);
            }
            s.Think();
            Order order = payment.GetOrder("by_amount");
            // Each ranked result is unwrapped to its instance so sequences can be compared by
            // reference.
            IEnumerable<EntityInstance> Sorted(SortOrder so) =>
                order.GetOrder(s, so).ToArray().Cast<RankedEntityInstance>().Select(r => r.GetEntityInstance());

            // By amount, then by payee descending on equal amounts.
            Assert.Equal(new[] { instances[2], instances[1], instances[0] }, Sorted(SortOrder.ASCENDING));
            // Ascending gives b, a, x: 10, 10, 30, with the tied tens ordered by payee descending.
            // Descending is the exact reverse.
            Assert.Equal(new[] { instances[0], instances[1], instances[2] }, Sorted(SortOrder.DESCENDING));

            // A changed value re-places only that instance on the next Think.
            amount.SetValue(instances[0], new MDouble(5));
            s.Think();
            // With x's amount set to 5, x comes first, ahead of the two tens, which stay b then a.
            Assert.Equal(new[] { instances[0], instances[2], instances[1] }, Sorted(SortOrder.ASCENDING));
        }

        [Fact]
        public void DeletingAnInstanceBeforeItsOrderIsComputed()
        {
            var rb = Temporal();
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            var payment = rb.GetEntity("payment");
            var a = s.CreateEntityInstance(payment, g);
            var b = s.CreateEntityInstance(payment, g);
            rb.GetAttribute("amount", "payment").SetValue(b, new MDouble(10));
            rb.GetAttribute("payee", "payment").SetValue(b, "b");
            var order = payment.GetOrder("by_amount");
            // Before any Think the order is empty. After a, which has no values, is deleted and
            // Think runs, only b is ranked.
            Assert.Empty(order.GetOrder(s, SortOrder.ASCENDING).ToArray());
            s.DeleteEntityInstance(a);
            s.Think();
            Assert.Equal(new[] { b }, order.GetOrder(s, SortOrder.ASCENDING).ToArray().Cast<RankedEntityInstance>().Select(r => r.GetEntityInstance()));
        }
    }
}
