using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.Views
{
    /// <summary>
    /// The activity indicator of a list row: shown as the row's state says, and running only while
    /// IsRunning is set, so a shown indicator that is not running draws nothing.
    /// </summary>
    public class ActivityIndicatorBehaviour : ActivityIndicator
    {
    }
}
