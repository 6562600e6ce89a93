/*
 * Tests CsvFileService using a three-column row map over the disk file service. One test writes
 * rows to a file and reads them back. Another writes to a byte array using a map instance, and a
 * third checks that dates in a layout other than day/month/year are refused. Each test that needs
 * a folder makes a new one under the temp path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.CsvService;
using BELBEFEN.DC.FileService;
using CsvHelper.Configuration;
using Xunit;

namespace Tests
{
    public class CsvServiceTests
    {
        public class Row
        {
            public string Name { get; set; }

            public DateTime Start { get; set; }

            public DateTime? End { get; set; }
        }

        public sealed class RowMap : ClassMap<Row>
        {
            public RowMap()
            {
                Map(m => m.Name);
                Map(m => m.Start);
                Map(m => m.End);
            }
        }

        /// <summary>
        /// Row b's null End checks that an empty cell is written and then read back as null.
        /// </summary>
        private static readonly Row[] Rows =
        {
            new Row { Name = "a", Start = new DateTime(2020, 4, 3), End = new DateTime(2021, 12, 31) },
            new Row { Name = "b", Start = new DateTime(2019, 8, 1), End = null },
        };

        private static string NewContainer()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call gets its own
            // folder.
            var folder = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public async Task WritesRowsToContainerFileAndReadsThemBack()
        {
            var container = NewContainer();
            var service = new CsvFileService(new FileSystemFileService());

            await service.WriteAsync<Row, RowMap>(Rows, "rows.csv", container, CancellationToken.None);
            var text = File.ReadAllText(Path.Combine(container, "rows.csv"));
            var read = await service.ReadAllAsync<Row, RowMap>("rows.csv", container, CancellationToken.None);

            // Dates are written as day/month/year, so 3 April 2020 becomes 03/04/2020. A null End
            // leaves an empty last field just before the CRLF.
            Assert.Contains("a,03/04/2020,31/12/2021", text);
            Assert.Contains("b,01/08/2019,\r\n", text);
            // Tuples compare values, so new objects that are read back match the originals field
            // by field.
            Assert.Equal(Rows.Select(r => (r.Name, r.Start, r.End)), read.Select(r => (r.Name, r.Start, r.End)));
        }

        [Fact]
        public void WritesRowsToBytesWithByteOrderMarkUsingMapInstance()
        {
            var bytes = new CsvFileService(new FileSystemFileService()).WriteStream(Rows.Take(1), classMap: new RowMap());

            // The output starts with the UTF-8 byte order mark, so the text check below decodes
            // from offset 3.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
            // The header row is the map's member names in map order.
            Assert.Equal("Name,Start,End\r\na,03/04/2020,31/12/2021\r\n", Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3));
        }

        [Fact]
        public async Task RefusesDateInAnotherLayout()
        {
            var container = NewContainer();
            // ThrowsAnyAsync accepts any exception type, so the check passes whatever error the
            // ISO date 2020-04-03 raises.
            File.WriteAllText(Path.Combine(container, "bad.csv"), "Name,Start,End\na,2020-04-03,\n");
            var service = new CsvFileService(new FileSystemFileService());

            await Assert.ThrowsAnyAsync<Exception>(() => service.ReadAllAsync<Row, RowMap>("bad.csv", container, CancellationToken.None));
        }
    }
}
