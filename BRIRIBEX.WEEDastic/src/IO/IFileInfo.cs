namespace BRIRIBEX.WEEDastic.IO
{
    /// <summary>
    /// Encapsulates basic CRUD operations on the referenced file.
    /// </summary>
    public interface IFileInfo
    {
        /// <summary>
        /// Deletes referenced file.
        /// </summary>
        void Delete();

        /// <summary>
        /// Writes specified text to the referenced file.
        /// </summary>
        /// <param name="text">Text to be written to the referenced file.</param>
        void WriteText(string text);

        /// <summary>
        /// Writes specified bytes to the referenced file.
        /// </summary>
        /// <param name="bytes">Bytes to be written to the referenced file.</param>
        void WriteBytes(byte[] bytes);

        /// <summary>
        /// Reads text from the referenced file.
        /// </summary>
        /// <returns>Text read from the referenced file.</returns>
        string ReadText();

        /// <summary>
        /// Reads bytes from the referenced file.
        /// </summary>
        /// <returns>Bytes read from the referenced file.</returns>
        byte[] ReadBytes();
    }
}
