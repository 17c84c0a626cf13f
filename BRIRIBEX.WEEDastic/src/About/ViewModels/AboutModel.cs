/*
 * Page item whose ViewType, AboutView by default, selects its display template.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.About.ViewModels
{
    public class AboutModel
    {
        public AboutModel():base()
        {
            ViewType = AboutViewType.AboutView;
        }

        public AboutViewType ViewType { get; set; }
    }
}
