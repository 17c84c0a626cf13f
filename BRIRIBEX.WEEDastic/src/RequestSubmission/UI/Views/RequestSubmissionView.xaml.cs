using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.RequestSubmission.UI.Views
{
    /// <summary>
    /// Shows the progress while photos are sent for recognition.
    /// </summary>
    public partial class RequestSubmissionView : ContentPage
    {
        public RequestSubmissionView()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}
