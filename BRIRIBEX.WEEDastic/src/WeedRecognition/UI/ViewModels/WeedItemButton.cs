/*
 * List entry that acts as a button, with WeedItemButtonSelection telling which kind it is. Tapping
 * it follows the same pattern as a weed entry: SelectedCommand toggles IsSelected and then passes
 * the button to the parent's feedback command when one was given.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedItemButton : WeedItemBase
    {
        private readonly ICommand _feedbackCommand;

        /// <summary>
        /// Starts as NotInList, the enum member with value 0, unless it is set.
        /// </summary>
        public WeedItemButtonType WeedItemButtonSelection { get; set; }

        public WeedItemButton(ICommand feedbackCommand)
        {
            WeedItemSelection = WeedItemType.Button;
            _feedbackCommand = feedbackCommand;
        }

        public string Title { get; set; }

        private ICommand _selectedCommand;

        public ICommand SelectedCommand
        {
            get
            {
                // Created lazily on the first read and reused afterwards.
                return _selectedCommand ?? (_selectedCommand = new Command(() =>
                {
                    IsSelected = !IsSelected;

                // inform a parent viewModel about a click in UI.
                 if (_feedbackCommand != null)
                        {
                            _feedbackCommand.Execute(this);
                        }
                    }));
            }
        }

        /// <summary>
        /// Explicit base value, so Unknown is 1 and Other is 2.
        /// </summary>
        public enum WeedItemButtonType : int
        {
            NotInList = 0,
            Unknown,
            Other
        }
    }
}
