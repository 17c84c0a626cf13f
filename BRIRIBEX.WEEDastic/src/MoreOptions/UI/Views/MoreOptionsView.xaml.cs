using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.MoreOptions.UI.Views
{
    /// <summary>
    /// The menu of further pages.
    /// </summary>
    public partial class MoreOptionsView : ContentPage
    {
        public MoreOptionsView()
        {
            InitializeComponent();
        }
    }
}
