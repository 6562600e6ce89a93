using System.IO;
using System.IO.Compression;
using System.Text;

namespace Oracle.Determinations.Masquerade.Util.Zip
{
    /// <summary>
    /// Writes a zip archive to a stream, one whole file at a time, with deflate compression.
    /// Names are stored as UTF-8 with general-purpose flag bit 11 set on every entry, so
    /// ZipInputStream decodes them as UTF-8.
    /// </summary>
    internal class ZipWriter
    {
        private readonly Stream stream;
        private readonly ZipArchive archive;

        public ZipWriter(Stream stream)
        {
            this.stream = stream;
            // A UTF-8 entry name encoding makes ZipArchive set bit 11 for every entry, not only
            // for names outside ASCII. The stream stays open; Complete flushes it.
            this.archive = new ZipArchive(stream, ZipArchiveMode.Create, true, new UTF8Encoding(false));
        }

        public void AddFile(string name, byte[] data)
        {
            ZipArchiveEntry entry = archive.CreateEntry(name, CompressionLevel.Optimal);
            using (Stream entryStream = entry.Open())
            {
                entryStream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Writes the central directory and flushes the stream.
        /// </summary>
        public void Complete()
        {
            archive.Dispose();
            stream.Flush();
        }
    }
}
