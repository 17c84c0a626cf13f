/*
 * Subclasses ScrollView with no added members; GalleryControl uses it as its scroller.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class GalleryScrollView : ScrollView
    {

    }
}
