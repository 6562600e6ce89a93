/*
 * Exercises a rules engine's session input and output against a small benefit rulebase loaded from
 * test data. Each test builds the rulebase in memory with Benefit. It then loads the legacy
 * session XML into a fresh session with Imported, which also runs inference, and checks what the
 * engine derived or wrote. Session variants are made by plain string replacement on the legacy
 * XML, so each replaced fragment must match that file's text exactly. The tests cover import,
 * export with decision reports, coverage gathered over several sessions and persisted to disk, and
 * single-rule evaluation.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Analytics;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Util.Xds;
using Xunit;
using MBoolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Tests
{
    public class EngineSessionIoTests
    {
        /// <summary>
        /// Fixture root under the test output directory; the rulebase folder and the legacy session
        /// file are both read from here.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data", "engine", "sessionio");

        // The test rulebase (rules carry <marker> elements) zipped with UTF-8 entry names, as the engine reads it.
        private static Rulebase Benefit()
        {
            // The memory stream is left open when the archive is disposed, which matters because
            // the archive writes its central directory only on disposal, so the zip is complete
            // only once the using block has ended.
            var ms = new MemoryStream();
            // Every file directly in the rulebase folder becomes one entry named by its bare file
            // name, with its text copied unchanged.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true, Encoding.UTF8))
                foreach (var file in Directory.GetFiles(Path.Combine(Data, "rulebase")))
                    using (var w = new System.IO.StreamWriter(zip.CreateEntry(Path.GetFileName(file)).Open()))
                        w.Write(System.IO.File.ReadAllText(file));
            // Rewind so the engine reads the zip from its first byte rather than from the end
            // where writing stopped.
            ms.Position = 0;
            return Engine.INSTANCE.GetRulebase(new InputStreamAdapter(ms));
        }

        private static string Legacy() => System.IO.File.ReadAllText(Path.Combine(Data, "legacy-session.xml"));

        /// <summary>
        /// Import only loads the stored values; Think must run after it so derived values such as
        /// eligible and the inferred young_children relationship exist when tests read them.
        /// </summary>
        private static Session Imported(Rulebase rb, string xml)
        {
            var session = Engine.INSTANCE.CreateSession(rb);
            SessionUtils.ImportSession(session, new Oracle.Determinations.Masquerade.IO.StringReader(xml));
            session.Think();
            return session;
        }

        [Fact]
        public void LegacyImportSetsValuesThatThinkUses()
        {
            var rb = Benefit();
            var s = Imported(rb, Legacy());
            var g = s.GetGlobalEntityInstance();

            // The global instance takes its name, applicant, from the imported session.
            Assert.Equal("applicant", g.GetName());
            Assert.Equal(MBoolean.TRUE, rb.GetAttribute("low_income", "global").GetValue(g));
            Assert.Equal(MBoolean.TRUE, rb.GetAttribute("eligible", "global").GetValue(g));
            // Known targets come back as an untyped array, so they are cast; the names are sorted
            // because target order is not relied on.
            var kids = rb.GetRelationship("children", "global").GetKnownTargets(g).ToArray().Cast<EntityInstance>();
            Assert.Equal(new[] { "kid1", "kid2" }, kids.Select(k => k.GetName()).OrderBy(n => n));
            var young = rb.GetRelationship("young_children", "global").GetKnownTargets(g).ToArray().Cast<EntityInstance>();
            // Only kid1, aged 3, is a young child; the other child, whose child_age is 9, is left
            // out.
            Assert.Equal(new[] { "kid1" }, young.Select(k => k.GetName()));
        }

        [Fact]
        public void LegacyImportRejectsAnAttributeTheRulebaseLacks()
        {
            var rb = Benefit();
            // Renames the attribute holding the age 9 on a child to an id the rulebase does not
            // define, keeping its value, so import must fail on the unknown id instead of skipping
            // it.
            var xml = Legacy().Replace("id=\"child_age\"><number-val>9", "id=\"shoe_size\"><number-val>9");
            var e = Assert.Throws<Oracle.Determinations.Engine.Exceptions.XDSException>(() => Imported(rb, xml));
            Assert.Contains("Cannot find attribute shoe_size in entity child", e.Message);
        }

        [Fact]
        public void XdsExportWritesSessionAndDecisionReports()
        {
            var rb = Benefit();
            var s = Imported(rb, Legacy());

            var writer = new Oracle.Determinations.Masquerade.IO.StringWriter();
            new SessionIO(s).WriteXDS(writer);
            var plain = new XmlDocument();
            plain.LoadXml(writer.ToString());
            var ns = new XmlNamespaceManager(plain.NameTable);
            ns.AddNamespace("x", SessionIO.Namespace);
            Assert.Equal("session", plain.DocumentElement.LocalName);
            // Every exported element is in the engine's namespace, so XPath needs the x prefix
            // bound to SessionIO.Namespace.
            Assert.NotNull(plain.SelectSingleNode("/x:session/x:entity[@name='global']/x:instance[@label='applicant']", ns));
            Assert.Equal(2, plain.SelectNodes("/x:session/x:relation[@name='children']/x:relationship[@source='applicant']/x:target", ns).Count);
            // The whole number 3 from the import is written back as "3.0".
            Assert.Equal("3.0", plain.SelectSingleNode("//x:instance[@label='kid1']/x:attribute[@id='child_age']/x:number-val", ns).InnerText);
            // The plain export has no element for the eligible attribute, even though Think has
            // derived it.
            Assert.Null(plain.SelectSingleNode("//x:attribute[@id='eligible']", ns));

            // Each target names an attribute or relationship whose decision report is embedded in
            // the serialized document.
            var targets = new[]
            {
                new DecisionReportTarget("eligible", DecisionReportTarget.ATTRIBUTE_TARGET),
                new DecisionReportTarget("children", DecisionReportTarget.RELATIONSHIP_TARGET),
                new DecisionReportTarget("young_children", DecisionReportTarget.RELATIONSHIP_TARGET),
            };
            var doc = SessionIO.SerializeSessionToDocument(s, new SessionData(s), targets);
            ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("x", SessionIO.Namespace);
            // The report's root node names the decided attribute, and its child nodes are the
            // conditions behind it, such as low_income.
            var attrReport = doc.SelectSingleNode("//x:attribute[@id='eligible']/x:decision-report/x:node", ns);
            Assert.Equal("eligible", attrReport.Attributes["attribute"].Value);
            Assert.NotNull(attrReport.SelectSingleNode("x:node[@attribute='low_income']", ns));
            var relReport = doc.SelectSingleNode("//x:relation[@name='children']/x:relationship/x:decision-report/x:node", ns);
            Assert.Equal("children", relReport.Attributes["relation"].Value);
            // A relationship report has one child node per target instance, sorted here because
            // order is not checked.
            Assert.Equal(new[] { "kid1", "kid2" }, relReport.SelectNodes("x:node", ns).Cast<XmlNode>().Select(n => n.Attributes["instance"].Value).OrderBy(n => n));
            // Once named as a target, the inferred young_children relation is written with its
            // single target and its own report.
            var inferred = doc.SelectSingleNode("//x:relation[@name='young_children']/x:relationship[@source='applicant']", ns);
            Assert.Equal("kid1", inferred.SelectSingleNode("x:target", ns).Attributes["ref"].Value);
            Assert.NotNull(inferred.SelectSingleNode("x:decision-report/x:node[@relation='young_children']", ns));
        }

        [Fact]
        public void XdsReportTargetNamingNoAttributeFails()
        {
            var rb = Benefit();
            var s = Imported(rb, Legacy());
            var targets = new[] { new DecisionReportTarget("shoe_size", DecisionReportTarget.ATTRIBUTE_TARGET) };
            // ThrowsAny is used because only the message text is pinned, not the exception type.
            var e = Assert.ThrowsAny<Exception>(() => SessionIO.SerializeSessionToDocument(s, new SessionData(s), targets));
            Assert.Contains("no attribute exists with name shoe_size", e.Message);
        }

        [Fact]
        public void CoverageOverSessionsIsMergedWrittenAndReadBack()
        {
            var rb = Benefit();
            var eligible = rb.GetAttribute("eligible", "global");
            // eligible = low_income (marker m-income) and is_resident (m-resident) and a young child (m-young).
            var all = Legacy();
            // Raising the income from 15000 to 30000 makes low_income false, as the same
            // replacement shows again in the rule evaluation test.
            var richer = all.Replace("<currency-val>15000<", "<currency-val>30000<");
            // Turning is_resident to false gives a session where the residence condition fails.
            var abroad = all.Replace("\"is_resident\"><boolean-val>true<", "\"is_resident\"><boolean-val>false<");

            // Each session gets its own SessionCoverage with eligible as its goal, and all are
            // added to one Coverage.
            Coverage Over(params string[] sessions)
            {
                var coverage = new Coverage();
                foreach (var xml in sessions)
                {
                    var sc = new SessionCoverage(Imported(rb, xml));
                    sc.AddGoal(eligible);
                    coverage.AddSession(sc);
                }
                return coverage;
            }

            // Two coverages of two sessions each merge into four sessions, with value counts
            // summed; the unchanged session appears in both.
            var merged = Coverage.Merge(new[] { Over(all, richer), Over(abroad, all) });
            Assert.Equal(4, merged.GetSessionCount());
            // The goal is listed once, although each of the four session coverages added it.
            Assert.Equal(new[] { new EntityAttributeName("global", "eligible") }, merged.GetGoals().Cast<EntityAttributeName>());

            // A unique file name keeps runs apart, and the finally block deletes the file even
            // when an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), "coverage-" + Guid.NewGuid() + ".bin");
            try
            {
                var set = new CoverageSet();
                set.Add(merged);
                set.Write(path);
                var back = CoverageSet.Read(path);
                Assert.Equal(1, back.Size());
                var coverage = back.Get(0);
                Assert.Equal(4, coverage.GetSessionCount());

                // Only the conditions that decide the goal are relevant: a false low_income
                // hides the other two, a false is_resident hides the income test.
                var income = coverage.GetModuleCoverage("Main").GetCoverage("m-income");
                // Trace for m-income: the two unchanged sessions count true, richer counts false,
                // and abroad is not counted because its false residence decides the goal.
                Assert.True(income.Contains(MBoolean.FALSE));
                Assert.Equal("false=1 true=2", Counts(income));
                // Trace for m-resident: the two unchanged sessions count true, abroad counts
                // false, and richer is not counted because its false income hides it.
                Assert.Equal("false=1 true=2", Counts(coverage.GetCoverage("m-resident")));
                // Only the two unchanged sessions, where both earlier conditions hold, reach the
                // young-child test.
                Assert.Equal("true=2", Counts(coverage.GetCoverage("m-young")));
                // Through young_children only kid1 (age 3), who makes the exists true, is relevant.
                Assert.Equal("true=2", Counts(coverage.GetCoverage("m-age")));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Builds "value=count" pairs for relevant values only, sorted ordinally so "false=1"
        /// precedes "true=2", which makes the expected strings independent of the order values were
        /// recorded in.
        /// </summary>
        private static string Counts(MarkerCoverage marker) =>
            string.Join(" ", marker.GetRelevantValues().ToArray().Cast<ValueCoverage>().Select(v => v.Value() + "=" + v.Count()).OrderBy(x => x));

        [Fact]
        public void CoverageFileOfAnotherEngineVersionIsRejected()
        {
            var path = Path.Combine(Path.GetTempPath(), "coverage-" + Guid.NewGuid() + ".bin");
            try
            {
                // Even an empty set writes the engine version text into the file, which the next
                // steps rely on finding.
                new CoverageSet().Write(path);
                var bytes = System.IO.File.ReadAllBytes(path);
                var version = Encoding.ASCII.GetBytes(Engine.INSTANCE.GetVersion());
                // Finds the first byte offset where the ASCII version text appears; First throws
                // if that text is absent.
                int at = Enumerable.Range(0, bytes.Length).First(i => bytes.Skip(i).Take(version.Length).SequenceEqual(version));
                // Flipping the lowest bit of the version's last byte changes the text but not its
                // length, for example the character 1 becomes 0.
                bytes[at + version.Length - 1] ^= 1;
                System.IO.File.WriteAllBytes(path, bytes);
                var e = Assert.ThrowsAny<Exception>(() => CoverageSet.Read(path));
                Assert.Contains("different version", e.Message);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void RuleEvaluationReportsMarkerResultsForAnAttribute()
        {
            var rb = Benefit();
            var s = Imported(rb, Legacy().Replace("<currency-val>15000<", "<currency-val>30000<"));
            // Evaluates only the rule for low_income against the global instance.
            var evaluation = RuleEvaluation.Evaluate(rb.GetAttribute("low_income", "global"), s.GetGlobalEntityInstance());
            var income = evaluation.GetMarkerEvaluation("m-income");
            Assert.Equal(MBoolean.FALSE, income.GetResult());
            Assert.True(income.IsRelevant());
            // The m-resident marker belongs to the rule for eligible, so this evaluation holds no
            // entry for it and returns null.
            Assert.Null(evaluation.GetMarkerEvaluation("m-resident"));
        }

        [Fact]
        public void RuleEvaluationReadBackKeepsADateTimeResultsTime()
        {
            // Parsed from XML rather than taken from a session; the datetime value must keep its
            // hour and minute, which ISO formatting then shows.
            var evaluation = RuleEvaluation.Read(new Oracle.Determinations.Masquerade.IO.StringReader(
                "<rule-evaluation><marker id=\"m\"><evaluation relevant=\"true\"><datetime-val>2024-03-05T14:30:00</datetime-val></evaluation></marker></rule-evaluation>"));
            var result = (Oracle.Determinations.Masquerade.Util.Date)evaluation.GetMarkerEvaluation("m").GetResult();
            Assert.Equal("2024-03-05T14:30:00", Oracle.Determinations.Engine.Util.HaleyDateFormat.FormatDateTimeISO(result));
        }

        [Fact]
        public void InferredRelationshipWithOnlyNonTargetsIsEmpty()
        {
            var rb = Benefit();
            // Changing kid1's age from 3 to 9 leaves no child young enough, so the relationship
            // must be known but empty rather than unknown.
            var s = Imported(rb, Legacy().Replace("<number-val>3<", "<number-val>9<"));
            var young = rb.GetRelationship("young_children", "global");
            Assert.True(young.IsKnown(s.GetGlobalEntityInstance()));
            Assert.True(young.IsEmpty(s.GetGlobalEntityInstance()));
        }
    }
}
