/*
 * Five map download states, Download (0) through Downloaded (4).
 */
namespace BRIRIBEX.WEEDastic.Map.UI.ViewModels
{
    public enum MapDownloadState
    {
        Download,
        Refresh,
        Pause,
        Play,
        Downloaded
    }
    
}
