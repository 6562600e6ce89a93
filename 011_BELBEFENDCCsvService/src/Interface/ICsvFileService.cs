/*
 * Declares the CSV operations callers depend on: writing rows to a stored file or to a byte array,
 * reading a stored file into a list, and building the default configuration. The reader and writer
 * builders are not part of this contract. When no class map instance is passed, the implementation
 * constructs TClassMap itself.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;

namespace BELBEFEN.DC.CsvService.Interface
{
    public interface ICsvFileService
    {
        Task WriteAsync<T, TClassMap>(IEnumerable<T> rows, string fileName, string container, CancellationToken cancellationToken, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>;

        byte[] WriteStream<T, TClassMap>(IEnumerable<T> rows, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>;

        Task<ICollection<T>> ReadAllAsync<T, TClassMap>(string fileReference, string container, CancellationToken cancellationToken, CsvConfiguration configuration = null, TClassMap classMap = null)
            where TClassMap : ClassMap<T>;

        CsvConfiguration BuildDefaultConfiguration();
    }
}
