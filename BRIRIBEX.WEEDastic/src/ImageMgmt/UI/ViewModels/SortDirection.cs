/*
 * Two sort directions: Ascending (0) and Descending (1).
 */
namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
