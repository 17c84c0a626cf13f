// Stand-in for PCLStorage (CreationCollisionOption, ExistenceCheckResult, FileAccess).
namespace PCLStorage
{
    /// <summary>
    /// Only two of PCLStorage's four options are defined; GenerateUniqueName and FailIfExists are
    /// absent.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1,
        OpenIfExists = 3,
    }

    public enum ExistenceCheckResult
    {
        NotFound = 0,
        FileExists = 1,
        FolderExists = 2,
    }

    public enum FileAccess
    {
        Read = 0,
        ReadAndWrite = 1,
    }
}
