/*
 * Checks the engine's public API on small rulebases kept as folders of XML text. Tests take a
 * folder as a name-to-text map, often edit it with string Replace, and zip it in memory before
 * loading. This lets one household folder yield variants such as a missing metadata file, two
 * rulebases, an older product version or an extra rule. Tests set base values or import session
 * XML, run Think, and read back inferred values, exports, questions, reports and sentence text.
 * Every call goes through the shared Engine.INSTANCE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.IO;
using Xunit;
using MBoolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using MDouble = Oracle.Determinations.Masquerade.Lang.Double;

namespace Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Folder under the test output holding the rulebase subfolders and session XML files.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data", "engine");

        // The rulebase files of a folder, by entry name.
        private static Dictionary<string, string> Files(string folder) =>
            Directory.GetFiles(Path.Combine(Data, folder)).ToDictionary(Path.GetFileName, System.IO.File.ReadAllText);

        // A rulebase zip as the engine reads it: UTF-8 entry names (flag bit 11 set).
        private static byte[] Zip(IDictionary<string, string> files)
        {
            // leaveOpen keeps ms alive past the archive's disposal. Disposal is what writes the
            // central directory, so ToArray must come after the using block.
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true, Encoding.UTF8))
                foreach (var f in files)
                    using (var w = new System.IO.StreamWriter(zip.CreateEntry(f.Key).Open()))
                        w.Write(f.Value);
            return ms.ToArray();
        }

        /// <summary>
        /// Loads through the stream overload. LoadsRulebaseFromFile... also covers the file-path
        /// overload.
        /// </summary>
        private static Rulebase Load(IDictionary<string, string> files) =>
            Engine.INSTANCE.GetRulebase(new InputStreamAdapter(new MemoryStream(Zip(files))));

        private static Rulebase Household() => Load(Files("household"));

        /// <summary>
        /// Reads a global attribute's raw value. Tests below show it is null while the value is
        /// unknown.
        /// </summary>
        private static object Value(Rulebase rb, Session s, string attribute) =>
            rb.GetAttribute(attribute, "global").GetValue(s.GetGlobalEntityInstance());

        /// <summary>
        /// Think runs after the import so inferred attributes already hold values when the caller
        /// reads them.
        /// </summary>
        private static Session Imported(Rulebase rb, string xml)
        {
            var session = Engine.INSTANCE.CreateSession(rb);
            SessionUtils.ImportSession(session, new Oracle.Determinations.Masquerade.IO.StringReader(xml));
            session.Think();
            return session;
        }

        /// <summary>
        /// verbose decides whether inferred attributes are written. SessionDataRoundTrip shows the
        /// plain form leaving out eligible and the verbose form marking it inferred="true".
        /// </summary>
        private static string Export(Session session, bool verbose)
        {
            var writer = new Oracle.Determinations.Masquerade.IO.StringWriter();
            SessionUtils.ExportSession(session, writer, verbose);
            return writer.ToString();
        }

        [Fact]
        public void EngineReportsItsVersion()
        {
            // The engine's reported version must match this exact string, the same value the
            // household rulebase's product-version attribute carries.
            Assert.Equal("10.4.4.21", Engine.INSTANCE.GetVersion());
        }

        [Fact]
        public void LoadsRulebaseFromFileAndStreamAndReadsItsModel()
        {
            // A GUID in the name keeps parallel runs apart. The finally block deletes the file
            // even when an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), "household-" + Guid.NewGuid() + ".zip");
            System.IO.File.WriteAllBytes(path, Zip(Files("household")));
            try
            {
                // Runs the same model checks on a rulebase loaded from a file path and one loaded
                // from a stream. Any difference between the two loaders would show up as a failure
                // here.
                foreach (var rb in new[] { Engine.INSTANCE.GetRulebase(path), Household() })
                {
                    // Entities are listed in declaration order, global before child.
                    Assert.Equal(new[] { "global", "child" }, rb.GetEntities().ToArray().Cast<Entity>().Select(e => e.GetName()));
                    Assert.Equal(HaleyType.CURRENCY, rb.GetAttribute("income", "global").GetValueType());
                    Assert.Equal(HaleyType.TIME_OF_DAY, rb.GetAttribute("call_time", "global").GetValueType());
                    Relationship children = rb.GetRelationship("children", "global");
                    Assert.Equal("child", children.GetTargetEntity().GetName());
                    Assert.Equal("global", rb.GetEntity("child").GetParentEntity().GetName());
                    Assert.Equal("engine tests", rb.GetProperties().Get("purpose"));
                    Assert.Equal("GBP", rb.GetAttribute("income", "global").GetPropertyValue("unit"));
                    Assert.Equal("7", rb.GetVersion());
                    Assert.Equal("10.4", rb.GetPolicyModelingVersion());
                    Assert.Equal(new DateTime(2024, 1, 1), rb.GetBuildTime().GetUtcDateTime());
                    Assert.Contains("en-US", rb.GetAvailableLocales().ToArray().Cast<string>());
                    // The rule metadata is a tree. Its first item is a folder whose first child is
                    // a rule (with the attribute it concludes), and whose second child is another
                    // node named Income.
                    var folder = (RuleFolder)rb.GetRuleMetadata().Get(0);
                    Assert.Equal("Eligibility", folder.GetName());
                    var rule = (RuleMetadata)folder.GetChildren().Get(0);
                    Assert.Equal("r-eligible", rule.GetId());
                    Assert.Same(rb.GetAttribute("eligible", "global"), rule.GetConcludedAttribute());
                    Assert.Equal("Income", ((RuleNode)folder.GetChildren().Get(1)).GetName());
                }
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void LoadErrors()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            // A path that does not exist fails as a load error, not as a file-system exception.
            Assert.Throws<RulebaseLoadException>(() => Engine.INSTANCE.GetRulebase(missing));

            var none = Files("household");
            // Without Household.metadata the container still holds Household.xml, yet the engine
            // reports that no rulebase was found.
            none.Remove("Household.metadata");
            Assert.Equal("No rulebase found", Assert.Throws<RulebaseLoadException>(() => Load(none)).Message);

            var two = Files("household");
            // A second xml/metadata pair under another name makes the container ambiguous.
            two["Other.xml"] = two["Household.xml"];
            two["Other.metadata"] = two["Household.metadata"];
            Assert.Equal("Multiple rulebases found in container", Assert.Throws<RulebaseLoadException>(() => Load(two)).Message);

            var old = Files("household");
            // Only the product-version attribute changes. The engine rejects the rulebase with its
            // own exception type, separate from general load errors.
            old["Household.xml"] = old["Household.xml"].Replace("product-version=\"10.4.4.21\"", "product-version=\"10.2.0.0\"");
            Assert.Throws<UnsupportedRulebaseVersionException>(() => Load(old));
        }

        [Fact]
        public void ThinkInfersFromBaseValuesOfEachType()
        {
            var rb = Household();
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            // One base value of each stored type: text, number, currency, date, date-time and time
            // of day.
            rb.GetAttribute("applicant_name", "global").SetValue(g, "Ann");
            rb.GetAttribute("applicant_age", "global").SetValue(g, new MDouble(17));
            rb.GetAttribute("income", "global").SetValue(g, new MDouble(19999.99));
            rb.GetAttribute("claim_date", "global").SetValue(g, HaleyDateFormat.ParseDate("2024-03-01"));
            rb.GetAttribute("submitted_at", "global").SetValue(g, HaleyDateFormat.Parse("2024-03-01 18:30:00"));
            rb.GetAttribute("call_time", "global").SetValue(g, DeterminationsEngineTimeOfDay.Parse("17:00:01"));
            s.Think();

            // Age 17 is not adult, and income 19999.99 falls in the low band.
            Assert.Equal(MBoolean.FALSE, Value(rb, s, "is_adult"));
            Assert.Equal("low", Value(rb, s, "income_band"));
            Assert.Equal(MBoolean.TRUE, Value(rb, s, "late_call"));
            Assert.Equal("Ann", Value(rb, s, "applicant_name"));
            // The date-time keeps its seconds through the formatter.
            Assert.Equal("2024-03-01 18:30:00", HaleyDateFormat.FormatDateTime((Oracle.Determinations.Masquerade.Util.Date)Value(rb, s, "submitted_at")));
            // No child is known: the count is unknown, not zero.
            Assert.True(rb.GetAttribute("child_count", "global").IsUnknown(g));

            // The second Think re-infers from the changed base values: age 18 flips is_adult to
            // true and income 50000 moves the band to high.
            rb.GetAttribute("applicant_age", "global").SetValue(g, new MDouble(18));
            rb.GetAttribute("income", "global").SetValue(g, new MDouble(50000));
            // Uncertain is a third state, distinct from unknown. Set as a base value, it stays
            // uncertain after Think.
            rb.GetAttribute("is_resident", "global").SetValue(g, Uncertain.INSTANCE);
            s.Think();
            Assert.Equal(MBoolean.TRUE, Value(rb, s, "is_adult"));
            Assert.Equal("high", Value(rb, s, "income_band"));
            Assert.True(rb.GetAttribute("is_resident", "global").IsUncertain(g));
        }

        [Fact]
        public void OperatorElementsBuildTheirOwnOperators()
        {
            // Each comparison/arithmetic/date class has its own operator codes; the loader must
            // pass the code of the class it builds.
            var rb = Load(Files("operators"));
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            // Only the two dates are set, and every expected attribute is inferred from them or
            // from constants in the rulebase.
            rb.GetAttribute("d1", "global").SetValue(g, HaleyDateFormat.ParseDate("2024-01-31"));
            rb.GetAttribute("d2", "global").SetValue(g, HaleyDateFormat.ParseDate("2024-03-01"));
            s.Think();
            // The values are formatted text. Numbers show a trailing ".0" (30 days formats as
            // "30.0"), dates use year-month-day with dashes, and booleans are lowercase.
            var expected = new Dictionary<string, string>
            {
                ["day_diff"] = "30.0", ["day_diff_mixed"] = "30.0", ["day_diff_back"] = "30.0", ["day_diff_incl"] = "31.0", ["week_diff_excl"] = "3.0",
                ["month_diff"] = "1.0", ["date_minus"] = "-30.0", ["date_plus"] = "2024-02-10", ["date_add_months"] = "2024-02-29",
                ["year"] = "2024.0", ["month"] = "3.0", ["year_start"] = "2024-01-01", ["year_end"] = "2024-12-31",
                ["date_ge"] = "false", ["date_lt"] = "true", ["text_lt"] = "true", ["text_ne"] = "false",
                ["num_gt"] = "true", ["num_le"] = "false", ["rounded"] = "2.57", ["truncated"] = "2.56",
                ["int_div"] = "3.0", ["remainder"] = "1.0", ["quotient"] = "3.5", ["smaller"] = "3.0", ["larger"] = "5.0",
                ["difference"] = "-2.0", ["absolute"] = "3.0", ["root"] = "3.0", ["log10"] = "2.0", ["hours"] = "9.0",
            };
            // Key and value are compared as one string so that a failure message names the
            // attribute that went wrong.
            foreach (var e in expected)
                Assert.Equal(e.Key + " " + e.Value, e.Key + " " + rb.GetAttribute(e.Key, "global").GetFormattedValue(g));
        }

        [Fact]
        public void RulesOverContainedInstances()
        {
            // young_age: the age of the one young child; uncertain when more than one is young.
            var files = Files("household");
            // Adds young_age and its rule by text replacement. The conclude is inserted just
            // before </rules>, and the instance-value-if takes child_age from the one child over
            // the children relationship for whom is_young holds.
            files["Household.xml"] = files["Household.xml"]
                .Replace("<attribute name=\"eligible\" type=\"boolean\"/>", "<attribute name=\"eligible\" type=\"boolean\"/><attribute name=\"young_age\" type=\"number\"/>")
                .Replace("</rules>", "<conclude entity-id=\"global\" attr-id=\"young_age\"><value><instance-value-if>" +
                    "<relationship relationship-id=\"children\" target-entity-id=\"child\"/><attribute attr-id=\"child_age\"/>" +
                    "<attribute attr-id=\"is_young\"/></instance-value-if></value></conclude></rules>");
            var rb = Load(files);
            var s = Engine.INSTANCE.CreateSession(rb);
            var g = s.GetGlobalEntityInstance();
            var child = rb.GetEntity("child");
            var age = rb.GetAttribute("child_age", "child");
            // The first child is 3. No containment is marked complete yet.
            var first = s.CreateEntityInstance(child, g);
            age.SetValue(first, new MDouble(3));
            s.Think();
            // The list of children is not complete yet: one young child exists, but nothing
            // is known about all of them or their number.
            Assert.Equal(MBoolean.TRUE, Value(rb, s, "has_young_child"));
            Assert.Null(Value(rb, s, "all_children_young"));
            // While the list may still grow, a count cannot be known, so it stays null.
            Assert.Null(Value(rb, s, "child_count"));

            age.SetValue(s.CreateEntityInstance(child, g), new MDouble(7));
            // Marks the known children as the full set. After this, counts and "all" conditions
            // can be decided: with ages 3 and 7, the count is 2, not all are young, and one is
            // young.
            g.MarkContainmentComplete(true, child);
            s.Think();
            Assert.Equal(MBoolean.TRUE, rb.GetAttribute("is_young", "child").GetValue(first));
            Assert.Equal(2.0, ((MDouble)Value(rb, s, "child_count")).DoubleValue());
            Assert.Equal(MBoolean.FALSE, Value(rb, s, "all_children_young"));
            Assert.Equal(2, rb.GetRelationship("children", "global").GetKnownTargets(g).Size());
            // young_children is inferred by a conclude-rel rule over the contained instances.
            Assert.Equal(1.0, ((MDouble)Value(rb, s, "young_child_count")).DoubleValue());
            Assert.Same(first, rb.GetRelationship("young_children", "global").GetKnownTargets(g).Get(0));
            Assert.Equal(3.0, ((MDouble)Value(rb, s, "young_age")).DoubleValue());

            // A child of unknown age between two young ones still leaves two young children.
            s.CreateEntityInstance(child, g);
            age.SetValue(s.CreateEntityInstance(child, g), new MDouble(4));
            g.MarkContainmentComplete(true, child);
            s.Think();
            // With ages 3 and 4 both young, more than one child matches, so young_age is uncertain
            // rather than either age.
            Assert.True(rb.GetAttribute("young_age", "global").IsUncertain(g));
        }

        [Fact]
        public void SessionDataRoundTrip()
        {
            var rb = Household();
            // The imported file names the global instance "applicant" and carries enough base
            // values for eligible to be inferred true.
            var s = Imported(rb, System.IO.File.ReadAllText(Path.Combine(Data, "household-session.xml")));
            Assert.Equal("applicant", s.GetGlobalEntityInstance().GetName());
            Assert.Equal(MBoolean.TRUE, Value(rb, s, "eligible"));
            Assert.Equal("high", Value(rb, s, "income_band"));
            Assert.Equal(MBoolean.FALSE, Value(rb, s, "late_call"));

            var plain = Export(s, false);
            var verbose = Export(s, true);
            // The plain export writes base values in their typed elements, with currency
            // unformatted and time as hours:minutes:seconds.
            Assert.Contains("<currency-val>55000.5</currency-val>", plain);
            Assert.Contains("<time-val>09:15:00</time-val>", plain);
            Assert.DoesNotContain("id=\"eligible\"", plain);
            Assert.Contains("<attribute id=\"eligible\" type=\"boolean\" inferred=\"true\"><boolean-val>true</boolean-val></attribute>", verbose);

            // What one exports the other imports: the same values, and the same export again.
            var again = Imported(rb, verbose);
            Assert.Equal(MBoolean.TRUE, Value(rb, again, "eligible"));
            Assert.Equal(plain, Export(again, false));
        }

        [Fact]
        public void QuestionsDecisionReportAndText()
        {
            var rb = Household();
            // The session file without its is_resident line, so eligibility cannot be decided from
            // it.
            var xml = System.IO.File.ReadAllText(Path.Combine(Data, "household-session.xml"))
                .Replace("<attribute id=\"is_resident\" type=\"boolean\" inferred=\"false\"><boolean-val>true</boolean-val></attribute>", "");
            var eligible = rb.GetAttribute("eligible", "global");
            var fresh = Engine.INSTANCE.CreateSession(rb);
            var applicant = fresh.GetGlobalEntityInstance();
            // A fresh session that knows only the age.
            rb.GetAttribute("applicant_age", "global").SetValue(applicant, new MDouble(30));
            fresh.Think();
            // Questions come in the engine's order. A question about a relationship has no
            // attribute, so its name is taken from GetRelationship.
            Assert.Equal(new[] { "is_resident", "children", "claim_date" },
                eligible.GetAllQuestions(applicant).ToArray().Cast<Question>().Select(q => q.GetAttribute()?.GetName() ?? q.GetRelationship().GetName()));
            // The relevance report is per instance: claim_date can still affect eligible here,
            // income cannot.
            var relevance = eligible.GetRelevanceReport(applicant).GetEntityInstance(applicant);
            Assert.True(relevance.IsAttributeRelevant(rb.GetAttribute("claim_date", "global")));
            Assert.False(relevance.IsAttributeRelevant(rb.GetAttribute("income", "global")));
            // The dependencies report is built from the rulebase, not from a session. child_age,
            // on another entity, counts through the children relationship.
            var dependencies = eligible.GetDependenciesReport();
            Assert.True(dependencies.IsDependency(rb.GetAttribute("child_age", "child")));
            Assert.True(dependencies.IsDependency(rb.GetRelationship("children", "global")));
            Assert.False(dependencies.IsDependency(rb.GetAttribute("income", "global")));

            var s = Imported(rb, xml);
            var g = s.GetGlobalEntityInstance();
            // Still undecided after the import's Think, so the value is null and a next question
            // exists.
            Assert.Null(eligible.GetValue(g));
            var question = eligible.GetNextQuestion(g);
            Assert.Equal("is_resident", question.GetAttribute().GetName());
            Assert.Equal("Is the applicant a resident?", question.GetAttribute().GetText(g, SentenceForm.QUESTION));

            rb.GetAttribute("is_resident", "global").SetValue(g, MBoolean.TRUE);
            s.Think();
            var report = new StringBuilder();
            // Depth-first walk that adds two spaces of indent per level, so the text's layout
            // shows the report tree.
            void Walk(DecisionReportNode node, string indent)
            {
                report.Append(indent).Append(node.GetCurrentText()).Append('\n');
                foreach (DecisionReportNode child in node.GetChildren().ToArray())
                    Walk(child, indent + "  ");
            }
            // RELEVANT restricts the report to nodes that contributed to the outcome.
            Walk(eligible.GetDecisionReport(g, DecisionReportOptions.RELEVANT), "");
            Assert.StartsWith(
                "the applicant is eligible\n" +
                "  the applicant is an adult\n" +
                "    the applicant's age is 30\n" +
                "  the applicant is a resident\n" +
                "  the applicant has a young child\n", report.ToString());
            // Six spaces place the child's age three levels down, under the young-child node.
            Assert.Contains("      the child's age is 3\n", report.ToString());
            Assert.EndsWith("  the claim date is 3/1/2024\n", report.ToString());

            // The region en-US of the sentence text formats values through the locale formatter.
            Assert.Equal("$55,000.50", rb.GetAttribute("income", "global").GetFormattedValue(g));
            Assert.Equal("the applicant's income is $55,000.50", rb.GetAttribute("income", "global").GetSubstitutedText(g, SentenceForm.POSITIVE));

            // Turkish suffixes: a capitalised name takes an apostrophe and still its first flag;
            // the negative future of the second person ends in "sınız".
            var turkish = new Oracle.Determinations.Engine.Local.Language.Tr_TR.LanguageBasedSubstitution();
            var name = rb.GetAttribute("applicant_name", "global");
            name.SetValue(g, "Ali");
            // A lowercase-free check: "Ali" is capitalised, so the plural suffix follows an
            // apostrophe.
            Assert.Equal("Ali'ler", turkish.GetSubstitutedText(SentenceForm.POSITIVE, "%applicant_name{plural,unknown=''}%", g));
            name.SetValue(g, "gel");
            Assert.Equal("gel olmayacaksınız", turkish.GetSubstitutedText(SentenceForm.NEGATIVE, "%applicant_name{second,form,future,unknown=''}%", g));
        }
    }
}
