/*
 * Contract for tracking app events chosen from a fixed enumeration instead of raw tokens.
 */
namespace BRIRIBEX.WEEDastic.AppAnalytics
{
    public interface IAppAnalyticsManager
    {
        void TrackEvent(TrackedByAdjustEvents trackedByAdjustEvent);
    }

    /// <summary>
    /// The values carry no explicit numbers, so reordering them changes their integer values.
    /// </summary>
    public enum TrackedByAdjustEvents
    {
        PhotoUpload,
        ResultConfirmation,
        OpenGallery,
        PhotoTaken,
        OpenMap,
    }
}
