/*
 * Enumerates the about screen's two views, with explicit values zero and one.
 */
namespace BRIRIBEX.WEEDastic.About.ViewModels
{
    public enum AboutViewType
    {
        AboutView = 0,
        LicenseView = 1
    }
}
