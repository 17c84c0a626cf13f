// Stand-in for PCLStorage (FileSystem.Current, FileExtensions) over System.IO. LocalStorage is the
// folder named by the environment variable WEEDASTIC_DATA, else
// <LocalApplicationData>/WEEDastic; it is read on every access and created when missing.
// The async members do their work synchronously and return completed (or faulted) tasks, so
// callers that block on .Result cannot deadlock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PCLStorage
{
    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();

        private sealed class LocalFileSystem : IFileSystem
        {
            public IFolder LocalStorage
            {
                get
                {
                    var path = System.Environment.GetEnvironmentVariable("WEEDASTIC_DATA");
                    if (string.IsNullOrEmpty(path))
                        path = System.IO.Path.Combine(
                            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create),
                            "WEEDastic");
                    Directory.CreateDirectory(path);
                    return new FileSystemFolder(path);
                }
            }
        }
    }

    public static class FileExtensions
    {
        public static Task<string> ReadAllTextAsync(this IFile file)
        {
            try
            {
                using (var stream = file.OpenAsync(FileAccess.Read).GetAwaiter().GetResult())
                using (var reader = new StreamReader(stream))
                {
                    return Task.FromResult(reader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                return Task.FromException<string>(ex);
            }
        }

        public static Task WriteAllTextAsync(this IFile file, string contents)
        {
            try
            {
                using (var stream = file.OpenAsync(FileAccess.ReadAndWrite).GetAwaiter().GetResult())
                {
                    stream.SetLength(0);
                    using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                    {
                        writer.Write(contents ?? string.Empty);
                    }
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }
    }

    internal sealed class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
        }

        public string Path { get; }

        public async Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            EnsureExists();
            var path = Resolve(desiredName, option, File.Exists, p => File.Delete(p));
            if (!File.Exists(path))
                using (File.Create(path)) { }
            return new FileSystemFile(path);
        }

        public async Task<IFile> GetFileAsync(string name)
        {
            var path = Child(name);
            if (!File.Exists(path))
                throw new FileNotFoundException("File does not exist: " + path, path);
            return new FileSystemFile(path);
        }

        public async Task<IList<IFile>> GetFilesAsync()
        {
            EnsureExists();
            // This stub sorts the files by ordinal path, whereas PCLStorage returns them unsorted,
            // in the order Directory.GetFiles gives.
            IList<IFile> files = Directory.GetFiles(Path).OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => (IFile)new FileSystemFile(p)).ToList();
            return files;
        }

        public async Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            EnsureExists();
            var path = Resolve(desiredName, option, Directory.Exists, p => Directory.Delete(p, true));
            Directory.CreateDirectory(path);
            return new FileSystemFolder(path);
        }

        public async Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = Child(name);
            if (File.Exists(path))
                return ExistenceCheckResult.FileExists;
            if (Directory.Exists(path))
                return ExistenceCheckResult.FolderExists;
            return ExistenceCheckResult.NotFound;
        }

        private void EnsureExists()
        {
            if (!Directory.Exists(Path))
                throw new DirectoryNotFoundException("Directory does not exist: " + Path);
        }

        private string Child(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            return System.IO.Path.Combine(Path, name);
        }

        private string Resolve(string desiredName, CreationCollisionOption option, Func<string, bool> exists, Action<string> delete)
        {
            var path = Child(desiredName);
            if (!File.Exists(path) && !Directory.Exists(path))
                return path;
            if (!exists(path))
                throw new IOException("Another kind of item with that name exists: " + path);
            if (option == CreationCollisionOption.ReplaceExisting)
                delete(path);
            return path;
        }
    }

    internal sealed class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public async Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            // With ReadAndWrite a missing file is created here through FileMode.OpenOrCreate,
            // whereas PCLStorage opens it with FileMode.Open, which throws when the file is
            // missing.
            Stream stream = fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read)
                : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.None);
            return stream;
        }
    }
}
