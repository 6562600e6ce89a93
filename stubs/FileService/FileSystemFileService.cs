// Stand-in for the organisation's file service: a container is a folder on disk, a file a file in it.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.FileService.Interface;

namespace BELBEFEN.DC.FileService
{
    public class FileSystemFileService : IFileService
    {
        public Task<Stream> OpenWriteStreamAsync(string fileName, string container, CancellationToken cancellationToken)
        {
            var path = Path.Combine(container, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            return Task.FromResult<Stream>(new FileStream(path, FileMode.Create, FileAccess.Write));
        }

        public Task<Stream> OpenReadStreamAsync(string fileReference, string container, CancellationToken cancellationToken)
        {
            return Task.FromResult<Stream>(new FileStream(Path.Combine(container, fileReference), FileMode.Open, FileAccess.Read));
        }
    }
}
