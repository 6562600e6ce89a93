/*
 * Reads every row of a CSV file in a container folder through CsvFileService, which is backed by
 * the disk file service. It prints the row count and writes the same rows to a second file in that
 * folder. The nested DeliverableDateMap decides which columns are read and written.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.CsvService;
using BELBEFEN.DC.FileService;
using BELBEFEN.DC.ILR.ReferenceDataService.Model.FCS;
using CsvHelper.Configuration;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// Reads the Type,Date rows of a CSV file in the container folder and writes them back to another file.
        /// </summary>
        private static async Task Csv(string container, string input, string output)
        {
            var service = new CsvFileService(new FileSystemFileService());
            // The same map type is given to the read and the write, so the output has the same
            // columns as the input and in the same order.
            var rows = await service.ReadAllAsync<SldContractDeliverableDate, DeliverableDateMap>(input, container, CancellationToken.None);
            Console.WriteLine($"read {rows.Count} rows");
            await service.WriteAsync<SldContractDeliverableDate, DeliverableDateMap>(rows, output, container, CancellationToken.None);
            Console.WriteLine($"wrote {output}");
        }

        /// <summary>
        /// CsvHelper takes each header from the mapped member's name, so the columns are Type then
        /// Date.
        /// </summary>
        public sealed class DeliverableDateMap : ClassMap<SldContractDeliverableDate>
        {
            public DeliverableDateMap()
            {
                Map(m => m.Type);
                Map(m => m.Date);
            }
        }
    }
}
