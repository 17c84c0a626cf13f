/*
 * Subclasses SearchBar with an empty constructor and no added members or behavior.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class LocalizedSearchBar : SearchBar
    {
        public LocalizedSearchBar()
        {
        }
    }
}
