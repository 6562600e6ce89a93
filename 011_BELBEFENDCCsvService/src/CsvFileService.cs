/*
 * Turns typed rows into CSV and parses CSV back into rows, either through files opened by an
 * injected file service or through an in-memory byte array. Each public operation wraps its stream
 * in a text writer or reader and hands it to BuildCsvWriter or BuildCsvReader. Those builders fall
 * back to the invariant-culture default configuration, register the class map and apply the shared
 * date pattern to DateTime and nullable DateTime. Nested using blocks dispose the CSV layer, then
 * the text layer, then the stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using BELBEFEN.DC.CsvService.Extensions;
using BELBEFEN.DC.CsvService.Interface;
using BELBEFEN.DC.FileService.Interface;

namespace BELBEFEN.DC.CsvService
{
    public class CsvFileService : ICsvFileService
    {
        /// <summary>
        /// Shared by every write: the first flag makes StreamWriter emit a UTF-8 byte order mark at
        /// the start of output, and the second makes it throw on invalid characters instead of
        /// substituting them.
        /// </summary>
        private static UTF8Encoding _encoding = new UTF8Encoding(true, true);

        private readonly IFileService _fileService;

        public CsvFileService(IFileService fileService)
        {
            _fileService = fileService;
        }

        public async Task WriteAsync<T, TClassMap>(IEnumerable<T> rows, string fileName, string container, CancellationToken cancellationToken, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>
        {
            // Only opening the stream is awaited and receives the token; WriteRecords then runs
            // synchronously.
            using (var stream = await _fileService.OpenWriteStreamAsync(fileName, container, cancellationToken))
            {
                using (TextWriter textWriter = new StreamWriter(stream, _encoding))
                {
                    using (var writer = BuildCsvWriter<TClassMap, T>(textWriter, configuration, classMap))
                    {
                        writer.WriteRecords(rows);
                    }
                }
            }
        }

        public byte[] WriteStream<T, TClassMap>(IEnumerable<T> rows, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>
        {
            using (var memoryStream = new MemoryStream())
            {
                using (TextWriter textWriter = new StreamWriter(memoryStream, _encoding))
                {
                    using (var writer = BuildCsvWriter<TClassMap, T>(textWriter, configuration, classMap))
                    {
                        writer.WriteRecords(rows);
                    }
                }

                // ToArray runs after the inner usings end, so the CSV writer and StreamWriter have
                // flushed their buffers into the stream; called earlier, it could return truncated
                // output. ToArray still works after StreamWriter has closed the MemoryStream.
                return memoryStream.ToArray();
            }
        }

        public async Task<ICollection<T>> ReadAllAsync<T, TClassMap>(string fileReference, string container, CancellationToken cancellationToken, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>
        {
            using (var stream = await _fileService.OpenReadStreamAsync(fileReference, container, cancellationToken))
            {
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    using (var csvReader = BuildCsvReader<TClassMap, T>(streamReader, configuration, classMap))
                    {
                        // GetRecords reads lazily, so ToList must load every row before the reader
                        // and stream are disposed.
                        return csvReader.GetRecords<T>().ToList();
                    }
                }
            }
        }

        public CsvWriter BuildCsvWriter<TClassMap, T>(TextWriter textWriter = null, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>
        {
            configuration = configuration ?? BuildDefaultConfiguration();
            var writer = new CsvWriter(textWriter, configuration);
            // With no map instance, CsvHelper constructs TClassMap itself; a supplied instance
            // lets callers pass a map configured at runtime.
            if (classMap == null)
            {
                writer.Context.RegisterClassMap<TClassMap>();
            }
            else
            {
                writer.Context.RegisterClassMap(classMap);
            }

            writer.Context.ApplyShortDateFormat();
            writer.Context.ApplyNullableShortDateFormat();

            return writer;
        }

        public CsvReader BuildCsvReader<TClassMap, T>(StreamReader streamReader = null, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>
        {
            configuration = configuration ?? BuildDefaultConfiguration();

            var reader = new CsvReader(streamReader, configuration);
            if (classMap == null)
            {
                reader.Context.RegisterClassMap<TClassMap>();
            }
            else
            {
                reader.Context.RegisterClassMap(classMap);
            }

            reader.Context.ApplyShortDateFormat();
            reader.Context.ApplyNullableShortDateFormat();

            return reader;
        }

        public CsvConfiguration BuildDefaultConfiguration()
        {
            // Invariant culture keeps parsing and formatting independent of the machine's regional
            // settings.
            return new CsvConfiguration(CultureInfo.InvariantCulture);
        }
    }
}
