/*
 * Five image placements, ImageToLeft (0) through ImageCentered (4).
 */
namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom,
        ImageCentered
    }
}
