// Stand-in for PCLStorage (IFileSystem, IFolder, IFile): files and folders on the local disk.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    /// <summary>
    /// This is a subset of PCLStorage's IFolder: Name, Path, GetFolderAsync and DeleteAsync are not
    /// declared.
    /// </summary>
    public interface IFolder
    {
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);

        Task<IFile> GetFileAsync(string name);

        Task<IList<IFile>> GetFilesAsync();

        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);

        Task<ExistenceCheckResult> CheckExistsAsync(string name);
    }

    public interface IFile
    {
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }
}
