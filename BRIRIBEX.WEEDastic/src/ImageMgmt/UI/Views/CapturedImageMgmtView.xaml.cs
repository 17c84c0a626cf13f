/*
 * Code-behind for a page that clears its view model's busy flag each time it appears and forwards
 * list taps to the view model's commands. The tap handlers assume the binding context is a
 * CapturedImageMgmtViewModel.
 */
using BRIRIBEX.WEEDastic.Testability;
using BRIRIBEX.WEEDastic.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.Views
{
    public partial class CapturedImageMgmtView : ContentPage
    {
        [ExcludeFromCodeCoverage]
        public CapturedImageMgmtView():this(false)
        {
        }

        /// <summary>
        /// Passing true returns before InitializeComponent, so the XAML-defined controls are never
        /// loaded.
        /// </summary>
        internal CapturedImageMgmtView(bool skipComponentInitialization)
        {
            if(skipComponentInitialization)
                return;
            InitializeComponent();
          
        }

        protected override void OnAppearing()
        {
            // The as-cast tolerates any other binding context here, leaving it untouched.
            var vm = (BindingContext as CapturedImageMgmtViewModel);
            if (vm != null) 
                vm.IsBusy = false;
            base.OnAppearing();
        }

        /// <summary>
        /// Assumes the binding context is a CapturedImageMgmtViewModel; any other type makes the
        /// cast yield null and the call throw.
        /// </summary>
        void OnItemSelected(object sender, ItemTappedEventArgs selectedItem)
        {
			(BindingContext as CapturedImageMgmtViewModel).CapturedImageTappedCommand.Execute(selectedItem.Item);
        }

        void OnDeleteItem(object sender, ItemTappedEventArgs tappedItem)
        {
            // Delete and send go through Execute, which checks CanExecute first, unlike selection,
            // which executes directly.
            Execute((BindingContext as CapturedImageMgmtViewModel).RemoveItemCommand, tappedItem.Item);
        }

        void OnSendItem(object sender, ItemTappedEventArgs tappedItem)
        {
            Execute((BindingContext as CapturedImageMgmtViewModel).SendItemCommand, tappedItem.Item);
        }

        private static void Execute(System.Windows.Input.ICommand command, object item)
        {
            // The tapped item is passed to both CanExecute and Execute; when CanExecute returns
            // false the tap is ignored.
            if (command.CanExecute(item))
                command.Execute(item);
        }

       
    }
}
