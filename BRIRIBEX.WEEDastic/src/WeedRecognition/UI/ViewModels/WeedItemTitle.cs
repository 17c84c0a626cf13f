/*
 * List entry that carries a heading text and is tagged with the Title type for template selection.
 */
namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedItemTitle : WeedItemBase
    {
        public WeedItemTitle()
        {
            WeedItemSelection = WeedItemType.Title;
        }
        public string Title { get; set; }
    }
}
