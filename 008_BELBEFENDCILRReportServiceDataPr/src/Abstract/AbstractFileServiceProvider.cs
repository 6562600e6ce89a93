/*
 * Reads one stored file as a JSON document into type T for derived providers: it opens a stream
 * from the file service, deserializes it and returns the result typed as object, and any failure
 * is logged with the file and container names and rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.FileService.Interface;
using BELBEFEN.DC.Logging.Interfaces;
using BELBEFEN.DC.Serialization.Interfaces;

namespace BELBEFEN.DC.ILR.ReportService.Data.Providers.Abstract
{
    /// <summary>
    /// Base for providers that read a JSON document of type T from the file store.
    /// </summary>
    public abstract class AbstractFileServiceProvider
    {
        private readonly IFileService _fileService;
        private readonly IJsonSerializationService _jsonSerializationService;
        private readonly ILogger _logger;

        protected AbstractFileServiceProvider(IFileService fileService, IJsonSerializationService jsonSerializationService, ILogger logger)
        {
            _fileService = fileService;
            _jsonSerializationService = jsonSerializationService;
            _logger = logger;
        }

        protected async Task<object> ProvideAsync<T>(string fileReference, string container, CancellationToken cancellationToken)
        {
            try
            {
                // The stream is disposed when Deserialize returns or throws, so reading happens
                // only inside this block.
                using (var stream = await _fileService.OpenReadStreamAsync(fileReference, container, cancellationToken))
                {
                    return _jsonSerializationService.Deserialize<T>(stream);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError($"Failed to read {fileReference} from {container}", exception);
                // A bare throw keeps the original exception and stack trace; cancellation
                // exceptions are also logged here and rethrown.
                throw;
            }
        }
    }
}
