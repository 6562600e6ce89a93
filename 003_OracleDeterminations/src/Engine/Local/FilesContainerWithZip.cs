using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Util.Zip;

namespace Oracle.Determinations.Engine.Local {

    /// <summary>
    /// FilesContainer which in fact holds a zip archive, with access to the files in it 
    /// </summary>
    public sealed class FilesContainerWithZip : FilesContainer {

        private readonly String[] files;
        private readonly sbyte[][] contents;

        /// <summary>
        /// Reads the whole archive eagerly. Every entry's name and bytes are copied into memory, so
        /// the stream is fully consumed once construction finishes.
        /// </summary>
        public FilesContainerWithZip(InputStream stream) {
            ZipInputStream zipInStream = new ZipInputStream(stream);
            ZipEntry entry;
            ArrayList namesL = new ArrayList();
            ArrayList contentsL = new ArrayList();
            while ((entry = zipInStream.GetNextEntry()) != null) {
                // Names and contents are appended in step, so index i in files matches index i in
                // contents.
                namesL.Add(entry.GetName());
     
                ByteArrayOutputStream dataStream = new ByteArrayOutputStream();
                sbyte[] buffer = new sbyte[4096];
                int len;
                // Read returns 0 or less at the end of the current entry; the outer loop then
                // moves on to the next entry.
                while ((len = zipInStream.Read(buffer)) > 0) {
                    dataStream.Write(buffer, 0, len);
                }
                contentsL.Add(dataStream.ToByteArray());
            }

            files = (String[])namesL.ToArray(new String[namesL.Size()]);
            contents = (sbyte[][])contentsL.ToArray(new sbyte[contentsL.Size()][]);
        }

        /// <summary>
        /// Returns the file with the given name, as a stream
        /// </summary>
        public InputStream GetFile(String name) {
            // Lookup is a linear, case-sensitive scan. With duplicate entry names, the first one
            // in archive order wins.
            for (int i = 0; i < files.Length; i++) {
                if (name.Equals(files[i])) {
                    // Each call returns a new stream over the stored bytes, so callers can read
                    // the same file more than once.
                    return new ByteArrayInputStream(contents[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all the files in this container
        /// </summary>
        public String[] GetFiles() {
            return files;
        }

        /// <summary>
        /// Checks if a file of the specified name exists in this container
        /// </summary>
        public bool HasFile(String name) {
            for (int i = 0; i < files.Length; i++) {
                if (name.Equals(files[i])) {
                    return true;
                }
            }
            return false;
        }
    }
}
