using BRIRIBEX.App.Common.Entities;

namespace BRIRIBEX.WEEDastic.IO
{
    /// <summary>
    /// Encapsulates basic file operations.
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Gets the path to the application documents.
        /// </summary>
        /// <returns>Path to the application documents.</returns>
        string GetPathToAppDocuments();

        /// <summary>
        /// Gets the path to the maps.
        /// </summary>
        /// <returns>The path to the maps.</returns>
        string GetPathToMaps();

        /// <summary>
        /// Checks whether the specified path exists.
        /// </summary>
        /// <param name="path">The path that is being checked. Must not be NULL.</param>
        /// <returns>True, if specified path exists. False otherwise.</returns>
        bool CheckIfPathExists(string path);

        /// <summary>
        /// Gets the specified file.
        /// </summary>
        /// <param name="path">The file path. Must not be NULL.</param>
        /// <returns>The requested file or m NULL if the file doesn't exist.</returns>
        IFileInfo GetFile(string path);

        /// <summary>
        /// Creates the specified file.
        /// </summary>
        /// <param name="path">The file path. Must not be NULL.</param>
        /// <param name="overwriteExistingFile">Flag, whether to overwrite the file if it exists.</param>
        /// <returns>The reference for the created file.</returns>
        IFileInfo CreateFile(string path, bool overwriteExistingFile = false);
    }
}
