/*
 * Writes each file of the container into the target stream as a zip archive, one entry per file
 * name, copying its bytes through one reused 16 KB buffer.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util.Zip;

namespace Oracle.Determinations.Engine.Local
{
    public class FilesContainerZipWriter
    {
        public static void ZipFilesContainerToStream(FilesContainer container, OutputStream target)
        {
            ZipOutputStream zipOut = new ZipOutputStream(new BufferedOutputStream(target));

            int bufferSize = 16 * 1024;
            sbyte[] buf = new sbyte[bufferSize];

            foreach (string fileName in container.GetFiles())
            {
                InputStream stream = container.GetFile(fileName);

                ZipEntry entry = new ZipEntry(fileName);
                zipOut.PutNextEntry(entry);

                int length;
                // Read may return fewer bytes than asked, so only length bytes are written; the
                // loop ends at end of stream, when Read returns zero or less.
                while ((length = stream.Read(buf, 0, bufferSize)) > 0)
                {
                    zipOut.Write(buf, 0, length);
                }
                stream.Close();
            }

            // Closing the zip stream is done once, after every entry has been written.
            zipOut.Close();
        }
    }
}
