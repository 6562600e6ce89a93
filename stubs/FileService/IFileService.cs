// Stand-in for the organisation's file service package (BELBEFEN.DC.FileService.Interface), which is not served here.
// Only the members this solution calls.
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BELBEFEN.DC.FileService.Interface
{
    public interface IFileService
    {
        Task<Stream> OpenWriteStreamAsync(string fileName, string container, CancellationToken cancellationToken);

        Task<Stream> OpenReadStreamAsync(string fileReference, string container, CancellationToken cancellationToken);
    }
}
