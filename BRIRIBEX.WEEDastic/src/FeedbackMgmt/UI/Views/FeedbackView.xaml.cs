using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt.UI.Views
{
    /// <summary>
    /// Lets the user write feedback, sent as an e-mail.
    /// </summary>
    public partial class FeedbackView : ContentPage
    {
        public FeedbackView()
        {
            InitializeComponent();
        }
    }
}
