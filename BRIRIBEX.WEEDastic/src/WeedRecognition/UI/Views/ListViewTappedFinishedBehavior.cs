using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.Views
{
    /// <summary>
    /// Clears the list's selection once a tap on a row has finished, so the row is not left
    /// highlighted; the row's own gestures do the work.
    /// </summary>
    public class ListViewTappedFinishedBehavior : Behavior<ListView>
    {
        protected override void OnAttachedTo(ListView listView)
        {
            base.OnAttachedTo(listView);
            listView.ItemTapped += OnItemTapped;
        }

        protected override void OnDetachingFrom(ListView listView)
        {
            listView.ItemTapped -= OnItemTapped;
            base.OnDetachingFrom(listView);
        }

        private static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
