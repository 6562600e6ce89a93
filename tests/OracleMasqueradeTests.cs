/*
 * Checks that the Java-style compatibility layer under the engine behaves as its Java counterparts
 * do and does not depend on the machine. The checks cover zip streams, readers, regex,
 * collections, File paths, the XML stream and event readers, monitoring, culture-sensitive parsing
 * and calendars, and JDBC-style batches. Open wraps bytes in the layer's input stream. ReadEntry
 * drains the current zip entry. Tests that touch process-wide state, the monitoring singletons or
 * CurrentCulture, restore or scope it themselves. Doc holds comments, whitespace and a prolog so
 * the XML readers must skip them.
 */
using System.IO;
using System.Text;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util.Zip;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Xunit;

namespace Tests
{
    public class OracleMasqueradeTests
    {
        /// <summary>
        /// Holds a declaration, a comment before the root and one inside it, plus indentation and
        /// newlines. Readers must step over all of these to reach the elements.
        /// </summary>
        private const string Doc =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
            "<!-- header -->\n" +
            "<session id=\"s1\">\n" +
            "  <!-- note -->\n" +
            "  <entity name=\"global\"><attr>42</attr></entity>\n" +
            "</session>\n";

        private static InputStream Open(byte[] bytes)
        {
            return new ByteArrayInputStream(bytes);
        }

        /// <summary>
        /// Reads the current entry until Read returns 0 or less, which marks that entry's end. The
        /// next GetNextEntry call then moves on.
        /// </summary>
        private static string ReadEntry(ZipInputStream zip)
        {
            var all = new MemoryStream();
            // The layer reads into sbyte[] as Java does. The CLR accepts a cast of that array to
            // byte[] through object, since both element types are one byte, so no copy is needed.
            var buf = new sbyte[64];
            int n;
            while ((n = zip.Read(buf, 0, buf.Length)) > 0)
            {
                all.Write((byte[])(object)buf, 0, n);
            }
            // The bytes are decoded only at the end, so a multi-byte UTF-8 character split across
            // two 64-byte chunks still decodes correctly.
            return Encoding.UTF8.GetString(all.ToArray());
        }

        [Fact]
        public void ZipInputStreamReadsStoredAndDeflatedEntriesWithoutUtf8Flag()
        {
            // plain.zip: "Minimal.xml" stored, "résumé.txt" deflated with a code page 850 name.
            var zip = new ZipInputStream(Open(System.IO.File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "data/engine/plain.zip"))));

            ZipEntry stored = zip.GetNextEntry();
            Assert.Equal("Minimal.xml", stored.GetName());
            Assert.Equal("<rulebase/>", ReadEntry(zip));

            // Without the UTF-8 flag the stored name bytes are decoded as code page 850, which
            // must still give the accented name. The deflated text is 20 repeats of the phrase.
            ZipEntry deflated = zip.GetNextEntry();
            Assert.Equal("résumé.txt", deflated.GetName());
            Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat("deflated text ", 20)), ReadEntry(zip));

            // After the last entry GetNextEntry returns null instead of throwing.
            Assert.Null(zip.GetNextEntry());
        }

        [Fact]
        public void ZipInputStreamDecodesUtf8FlaggedNames()
        {
            var zip = new ZipInputStream(Open(System.IO.File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "data/engine/utf8.zip"))));

            // The UTF-8 flag is set here, so the name is decoded as UTF-8 with its folder
            // separator kept.
            Assert.Equal("règles/Ωmega.xml", zip.GetNextEntry().GetName());
            Assert.Equal("<a>Ω</a>", ReadEntry(zip));
        }

        [Fact]
        public void ZipOutputStreamOutputReadsBack()
        {
            var target = new ByteArrayOutputStream();
            var zipOut = new ZipOutputStream(target);
            foreach (var (name, text) in new[] { ("Minimal.xml", "<rulebase/>"), ("lib/übersicht.txt", "grüße") })
            {
                zipOut.PutNextEntry(new ZipEntry(name));
                // Same byte-to-sbyte reinterpretation as in ReadEntry, now for the write side.
                sbyte[] data = (sbyte[])(object)Encoding.UTF8.GetBytes(text);
                zipOut.Write(data, 0, data.Length);
            }
            // Close finishes the last entry and the archive before ToByteArray takes the bytes.
            zipOut.Close();

            var zip = new ZipInputStream(Open((byte[])(object)target.ToByteArray()));
            Assert.Equal("Minimal.xml", zip.GetNextEntry().GetName());
            Assert.Equal("<rulebase/>", ReadEntry(zip));
            Assert.Equal("lib/übersicht.txt", zip.GetNextEntry().GetName());
            Assert.Equal("grüße", ReadEntry(zip));
            Assert.Null(zip.GetNextEntry());
        }

        [Fact]
        public void ZipInputStreamListsEntriesAfterOneWithAComment()
        {
            // The archive is built with the platform's own zip writer to check that the two
            // formats are compatible.
            var bytes = new MemoryStream();
            using (var archive = new System.IO.Compression.ZipArchive(bytes, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                // The first entry is stored uncompressed and carries an entry comment, which the
                // zip format keeps only in the central directory. A forward-reading stream must
                // still find the next local header after it.
                var first = archive.CreateEntry("a.txt", System.IO.Compression.CompressionLevel.NoCompression);
                first.Comment = "first";
                using (var w = new StreamWriter(first.Open())) w.Write("A");
                using (var w = new StreamWriter(archive.CreateEntry("b.txt").Open())) w.Write("B");
            }
            var zip = new ZipInputStream(Open(bytes.ToArray()));
            Assert.Equal("a.txt", zip.GetNextEntry().GetName());
            Assert.Equal("A", ReadEntry(zip));
            Assert.Equal("b.txt", zip.GetNextEntry().GetName());
            Assert.Equal("B", ReadEntry(zip));
            Assert.Null(zip.GetNextEntry());
        }

        [Fact]
        public void FileReaderReportsEndOfFileAsMinusOne()
        {
            var path = Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(path, "hello");
                var reader = new FileReader(path);
                var buf = new char[4];
                // "hello" has 5 characters: a 4-character buffer gives 4, then 1, then -1 at end
                // of file, as Java's reader does, rather than 0.
                Assert.Equal(4, reader.Read(buf, 0, 4));
                Assert.Equal(1, reader.Read(buf, 0, 4));
                Assert.Equal(-1, reader.Read(buf, 0, 4));
                reader.Close();
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void MatcherFindStepsPastEmptyMatches()
        {
            // "x*" matches empty text at every position of "ab", including the end, so it matches
            // at 0, 1 and 2.
            var matcher = Oracle.Determinations.Masquerade.Util.Regex.Pattern.Compile("x*").Matcher("ab");
            var starts = new System.Collections.Generic.List<int>();
            while (starts.Count < 10 && matcher.Find()) starts.Add(matcher.Start());
            Assert.Equal(new[] { 0, 1, 2 }, starts);
        }

        [Fact]
        public void HashMapsWithEqualKeysButDifferentValuesAreNotEqual()
        {
            var one = new Oracle.Determinations.Masquerade.Util.HashMap();
            one.Put("k", "1");
            var two = new Oracle.Determinations.Masquerade.Util.HashMap();
            two.Put("k", "2");
            // Map equality compares values as well as keys.
            Assert.False(one.Equals(two));
        }

        [Fact]
        public void FileHandlesPlatformAbsolutePaths()
        {
            // Engine.GetRulebase and the module resolver take paths through this class.
            string zipPath = Path.Combine(System.AppContext.BaseDirectory, "data", "engine", "plain.zip");
            var file = new Oracle.Determinations.Masquerade.IO.File(zipPath);

            // A platform-native absolute path must count as absolute and existing. GetParent
            // returns the containing directory as a string.
            Assert.True(file.IsAbsolute());
            Assert.True(file.Exists());
            Assert.Equal(Path.GetDirectoryName(zipPath), file.GetParent());
        }

        [Fact]
        public void StreamReaderWalksElementsSkippingCommentsAndWhitespace()
        {
            XMLStreamReader reader = XMLInputFactory.NewInstance().CreateXMLStreamReader(Open(Encoding.UTF8.GetBytes(Doc)));

            // The first Next already returns the root's start element, so this reader skips the
            // declaration, the header comment and the whitespace before it.
            Assert.Equal(XMLStreamConstants.START_ELEMENT, reader.Next());
            Assert.Equal("session", reader.GetLocalName());
            Assert.Equal("s1", reader.GetAttributeValue(null, "id"));
            Assert.True(reader.IsAttributeSpecified(0));
            // Index 1 is past the element's single attribute, and it gives false rather than
            // throwing.
            Assert.False(reader.IsAttributeSpecified(1));

            // NextTag skips the whitespace and the inner comment between tags.
            Assert.Equal(XMLStreamConstants.START_ELEMENT, reader.NextTag());
            Assert.Equal("entity", reader.GetLocalName());
            Assert.Equal("name", reader.GetAttributeLocalName(0));
            Assert.Equal("global", reader.GetAttributeValue(0));

            Assert.Equal(XMLStreamConstants.START_ELEMENT, reader.NextTag());
            // GetElementText returns the text and leaves the reader on attr's end tag. The
            // following NextTag therefore reaches entity's end.
            Assert.Equal("42", reader.GetElementText());
            Assert.Equal(XMLStreamConstants.END_ELEMENT, reader.NextTag());
            Assert.Equal("entity", reader.GetLocalName());
            Assert.Equal(XMLStreamConstants.END_ELEMENT, reader.NextTag());
            Assert.Equal("session", reader.GetLocalName());
        }

        [Fact]
        public void EventReaderReportsDocumentElementsTextAndEnd()
        {
            XMLEventReader reader = XMLInputFactory.NewInstance().CreateXMLEventReader(Open(Encoding.UTF8.GetBytes(Doc)));

            // Unlike the stream reader, the event reader reports the document start as its own
            // first event.
            XMLEvent first = reader.NextEvent();
            Assert.True(first.IsStartDocument());
            Assert.Equal("1.0", ((StartDocument)first).GetVersion());

            StartElement session = reader.NextTag().AsStartElement();
            Assert.Equal("session", session.GetName().GetLocalPart());
            Assert.Equal("s1", session.GetAttributeByName(new QName("id")).GetValue());

            Assert.Equal("entity", reader.NextTag().AsStartElement().GetName().GetLocalPart());
            Assert.Equal("attr", reader.NextTag().AsStartElement().GetName().GetLocalPart());
            // Consumes up to and including attr's end, as on the stream reader.
            Assert.Equal("42", reader.GetElementText());
            Assert.Equal("entity", reader.NextTag().AsEndElement().GetName().GetLocalPart());
            Assert.Equal("session", reader.NextTag().AsEndElement().GetName().GetLocalPart());

            // After the root closes, only whitespace character events (the trailing newline) may
            // come before EndDocument. After that, HasNext is false.
            XMLEvent last = reader.NextEvent();
            while (!last.IsEndDocument())
            {
                Assert.True(last.IsCharacters() && last.AsCharacters().IsWhiteSpace());
                last = reader.NextEvent();
            }
            Assert.False(reader.HasNext());
        }

        [Fact]
        public void EventReaderElementTextSkipsComments()
        {
            // A comment splits the text in two, and the pieces join to "42".
            XMLEventReader reader = XMLInputFactory.NewInstance().CreateXMLEventReader(Open(Encoding.UTF8.GetBytes("<attr>4<!-- c -->2</attr>")));
            reader.NextTag();
            Assert.Equal("42", reader.GetElementText());
        }

        [Fact]
        public void MonitoringConfigurationAppliesEveryElementUnderTheRoot()
        {
            // Two watch groups, one active and one not, and a condition whose counter nothing
            // implements.
            const string config =
                "<?xml version=\"1.0\"?>\n" +
                "<Monitoring>\n" +
                "  <WatchGroup name=\"config-a\" watch=\"true\"/>\n" +
                "  <WatchGroup name=\"config-b\" watch=\"false\"/>\n" +
                "  <Condition watchGroup=\"config-b\" event=\"e\" counter=\"config-counter\" threshold=\"3\" description=\"d\"/>\n" +
                "</Monitoring>\n";
            // The configuration is loaded through INSTANCE but checked on NOTIFICATION_INSTANCE,
            // so both must see the same watch groups and conditions.
            var monitor = Oracle.Util.Monitoring.Reporting.NOTIFICATION_INSTANCE;

            Oracle.Util.Monitoring.Reporting.INSTANCE.LoadConfiguration(Open(Encoding.UTF8.GetBytes(config)));

            Assert.True(monitor.IsWatchGroupActive("config-a"));
            Assert.False(monitor.IsWatchGroupActive("config-b"));
            // A condition whose counter is not implemented is listed by its counter name.
            Assert.Contains("config-counter", monitor.GetUnimplementedConditions());
        }

        [Fact]
        public void MonitoringParentScopeClosesOnceItsChildAndEventsHaveEnded()
        {
            // The child scope is registered under the parent. The parent can close only once the
            // child has ended and its own open event has ended too.
            var monitor = Oracle.Util.Monitoring.Reporting.INSTANCE;
            object parent = new object(), child = new object();
            monitor.RegisterScopeObject("scopes", parent);
            monitor.RegisterScopeObject("scopes", child, parent);
            long work = monitor.RegisterStartEvent("scopes", parent, "work", null);
            monitor.EndScopeObject("scopes", child);
            monitor.RegisterEndEvent(work, null);

            // The parent has closed, so its next event registers it again under an id of its own.
            long next = monitor.RegisterStartEvent("scopes", parent, "work", null);
            Assert.Equal(next + 2, monitor.RegisterStartEvent("scopes", parent, "work", null));
        }

        [Fact]
        public void JavaStyleNumbersMessagesAndWeeksDoNotDependOnTheMachine()
        {
            // CurrentCulture is per thread and stays changed after the test. It is restored in
            // finally so later tests on the thread are not parsed in German.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.Equal(1.5f, new Oracle.Determinations.Masquerade.Lang.Float("1.5").FloatValue());
                // In de-DE both a dot and a comma are accepted as the decimal separator and give
                // 1.5.
                Assert.Equal(1.5f, new Oracle.Determinations.Masquerade.Lang.Float("1,5").FloatValue());

                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                // A doubled single quote is a literal apostrophe in message patterns.
                Assert.Equal("it's", Oracle.Determinations.Masquerade.Text.MessageFormat.Format("it''s"));
                // 1 January 2026 is a Thursday; the next week starts on Sunday 4 January.
                var calendar = new Oracle.Determinations.Masquerade.Util.GregorianCalendar(2026, 0, 3, 0, 0, 0);
                Assert.Equal(1, calendar.Get(Oracle.Determinations.Masquerade.Util.Calendar.WEEK_OF_YEAR));
                calendar.Set(2026, 0, 4);
                Assert.Equal(2, calendar.Get(Oracle.Determinations.Masquerade.Util.Calendar.WEEK_OF_YEAR));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PreparedStatementRunsParameterisedBatches()
        {
            // The in-memory database exists only while this connection is open, so the whole test
            // runs inside the using block.
            using (var sqlite = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=:memory:"))
            {
                sqlite.Open();
                using (var create = sqlite.CreateCommand())
                {
                    create.CommandText = "CREATE TABLE t (id INTEGER, name TEXT)";
                    create.ExecuteNonQuery();
                }
                // The layer wraps an ADO.NET connection and takes JDBC-style "?" placeholders,
                // with parameter indexes starting at 1.
                var insert = new Oracle.Determinations.Masquerade.Sql.Connection(sqlite).PrepareStatement("INSERT INTO t VALUES (?, ?)");
                insert.SetObject(1, 1);
                insert.SetObject(2, "one");
                // AddBatch stores the current parameter values. Setting new values afterwards
                // starts the next row without changing the stored one, and ExecuteBatch inserts
                // both rows.
                insert.AddBatch();
                insert.SetObject(1, 2);
                insert.SetObject(2, "two");
                insert.AddBatch();
                insert.ExecuteBatch();
                using (var select = sqlite.CreateCommand())
                {
                    // Concatenates id and name per row, joined by spaces, so both inserted rows
                    // and their values are checked in one query.
                    select.CommandText = "SELECT group_concat(id || name, ' ') FROM t";
                    Assert.Equal("1one 2two", select.ExecuteScalar());
                }
            }
        }
    }
}
