using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.UI.Views
{
    /// <summary>
    /// Shows the conditions of use.
    /// </summary>
    public partial class ConditionsOfUseView : ContentPage
    {
        public ConditionsOfUseView()
        {
            InitializeComponent();
        }
    }
}
