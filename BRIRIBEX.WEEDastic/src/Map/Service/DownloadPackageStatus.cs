/*
 * Five package download states, Downloading (0) through Error (4).
 */
namespace BRIRIBEX.WEEDastic.Map.Service
{
    public enum DownloadPackageStatus
    {
        Downloading,
        Removing,
        Waiting,
        Ready,
        Error
    }
}
