/*
 * Four preview quality levels, NoWeed (0) through WeedOk (3).
 */
namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public enum PreviewImageQualityLevels
    {
        NoWeed,
        WeedToSmall,
        WeedOutOfFocus,
        WeedOk
    }
}
