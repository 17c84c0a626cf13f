/*
 * List entry with no data, tagged NotRecognized so that the selector picks its template.
 */
namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedItemUnrecognizedInformation : WeedItemBase
    {
        public WeedItemUnrecognizedInformation()
        {
            WeedItemSelection = WeedItemType.NotRecognized;
        }
    }
}
