/*
 * Plain data holder that pairs a search box visibility flag with its search text.
 */
namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class SearchInfo
    {
        public bool ShowSearchBox { get; set; }
        public string SearchText { get; set; }
    }
}
