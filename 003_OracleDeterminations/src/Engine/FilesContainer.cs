using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Interface for file containers added to a LocalizationModule.
    /// </summary>
    public interface FilesContainer
    {
        /// <summary>
        /// Get all files stored in this container.
        /// </summary>
        /// <returns>the names of all files contained within this container.</returns>
        string[] GetFiles();

        /// <summary>
        /// Returns whether or not the given file name is contained within this container.
        /// </summary>
        /// <param name="name">the name of the file in question.</param>
        /// <returns>whether or not the given name identifies a file within this container.</returns>
        bool HasFile(string name);

        /// <summary>
        /// Opens and returns the specified file as an InputStream.  The caller is responsible for
        /// closing the stream in a timely fashion.
        /// </summary>
        /// <param name="name">the name of the file in question.</param>
        /// <returns>an InputStream of the file, or null if the file does not exist.</returns>
        InputStream GetFile(string name);

    }
}
