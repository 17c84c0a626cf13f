/*
 * Page whose layout comes entirely from its XAML via InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.Legal.UI.View
{
    public partial class LegalView : ContentPage
    {
		public LegalView ()
		{
			InitializeComponent ();
		}
    }
}
