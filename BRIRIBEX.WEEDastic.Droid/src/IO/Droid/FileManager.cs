/*
 * Gives the app file operations on paths under its private documents folder. GetFile and
 * CreateFile wrap a path in a small object that reads or rewrites the whole file on each call.
 */
using System.IO;

namespace BRIRIBEX.WEEDastic.IO.Droid
{
    /// <summary>
    /// The app's files in its private storage.
    /// </summary>
    public class FileManager : IFileManager
    {
        public string GetPathToAppDocuments()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        public string GetPathToMaps()
        {
            var path = Path.Combine(GetPathToAppDocuments(), "maps");
            // Creates the folder when it is missing and does nothing when it exists, so the
            // returned folder exists.
            Directory.CreateDirectory(path);
            return path;
        }

        public bool CheckIfPathExists(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }

        public IFileInfo GetFile(string path)
        {
            // A directory or a missing path gives null rather than an object.
            if (!File.Exists(path)) return null;

            return new FileInfo(path);
        }

        public IFileInfo CreateFile(string path, bool overwriteExistingFile = false)
        {
            if (File.Exists(path) && !overwriteExistingFile) throw new IOException("File already exists: " + path);

            // Writes zero bytes, which truncates an existing file when overwriting is allowed.
            File.WriteAllBytes(path, new byte[0]);
            return new FileInfo(path);
        }

        private class FileInfo : IFileInfo
        {
            /// <summary>
            /// Only the path is held, and each operation opens the file anew.
            /// </summary>
            private readonly string _path;

            public FileInfo(string path)
            {
                _path = path;
            }

            public void Delete() => File.Delete(_path);

            public void WriteText(string text) => File.WriteAllText(_path, text);

            public void WriteBytes(byte[] bytes) => File.WriteAllBytes(_path, bytes);

            public string ReadText() => File.ReadAllText(_path);

            public byte[] ReadBytes() => File.ReadAllBytes(_path);
        }
    }
}
