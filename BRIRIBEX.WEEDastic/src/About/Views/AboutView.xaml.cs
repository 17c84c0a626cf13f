using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.About.Views
{
    /// <summary>
    /// The about page and the licence page.
    /// </summary>
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
