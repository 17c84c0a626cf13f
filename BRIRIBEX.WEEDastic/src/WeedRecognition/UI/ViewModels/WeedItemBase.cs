using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    /// <summary>
    /// Base of the rows in the weed recognition list.
    /// </summary>
    public class WeedItemBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The kinds of rows.
        /// </summary>
        public enum WeedItemType
        {
            Weed,
            Button,
            Title,
            NotRecognized
        }

        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The kind of this row.
        /// </summary>
        public WeedItemType WeedItemSelection { get; protected set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
