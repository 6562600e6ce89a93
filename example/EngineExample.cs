using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Masquerade.IO;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// Loads a rulebase (a zip, or a folder of rulebase files zipped here), imports session data, thinks,
        /// prints the verbose session data and, if an attribute of the global entity is named, its decision report.
        /// </summary>
        private static void Rulebase(string rulebasePath, string sessionXml, string attribute)
        {
            Rulebase rulebase;
            if (Directory.Exists(rulebasePath))
            {
                // The engine's zip reader wants UTF-8 entry names (flag bit 11).
                var zipped = new MemoryStream();
                using (var zip = new ZipArchive(zipped, ZipArchiveMode.Create, true, Encoding.UTF8))
                    foreach (var file in Directory.GetFiles(rulebasePath))
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                zipped.Position = 0;
                rulebase = Engine.INSTANCE.GetRulebase(new InputStreamAdapter(zipped));
            }
            else
            {
                rulebase = Engine.INSTANCE.GetRulebase(rulebasePath);
            }

            var session = Engine.INSTANCE.CreateSession(rulebase);
            SessionUtils.ImportSession(session, new Oracle.Determinations.Masquerade.IO.StringReader(System.IO.File.ReadAllText(sessionXml)));
            session.Think();

            var writer = new Oracle.Determinations.Masquerade.IO.StringWriter();
            SessionUtils.ExportSession(session, writer, true);
            Console.WriteLine(writer.ToString());

            if (attribute != null)
                PrintNode(rulebase.GetAttribute(attribute, "global").GetDecisionReport(session.GetGlobalEntityInstance(), DecisionReportOptions.RELEVANT), "");
        }

        private static void PrintNode(DecisionReportNode node, string indent)
        {
            Console.WriteLine(indent + node.GetCurrentText());
            foreach (DecisionReportNode child in node.GetChildren().ToArray())
                PrintNode(child, indent + "  ");
        }
    }
}
