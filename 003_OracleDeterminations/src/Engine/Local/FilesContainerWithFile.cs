using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local {
    /// <summary>
    /// Encapsulates the information in the resource file.  It can then be passed
    /// as one parameter to all the operations to abstract the reading of
    /// resource files.  This class handles the scenario where the user supplies a
    /// folder for the resource files.
    /// </summary>
    public sealed class FilesContainerWithFile : FilesContainer {
        private readonly File parentFolder;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="folder"></param>
        public FilesContainerWithFile(File folder) {
            this.parentFolder = folder;
        }

        public InputStream GetFile(string name) {
            try {
                // The name is resolved relative to the folder, so a name with directory parts can
                // point into subfolders.
                File path = new File(this.parentFolder, name);
                if (path.Exists()) {
                    return new FileInputStream(new File(this.parentFolder, name));
                }
                // A missing file gives null rather than an exception; callers must check.
                return null;
            } catch (IOException e) {
                throw new RuntimeException(e);
            }
        }

        public string[] GetFiles() {
            // Returns the folder's entry names, not full paths.
            return this.parentFolder.List();
        }

        public bool HasFile(string name) {
            return new File(this.parentFolder, name).Exists();
        }

        public string FilePath(string name) {
            return new File(this.parentFolder, name).GetAbsolutePath();
        }

    }
}
