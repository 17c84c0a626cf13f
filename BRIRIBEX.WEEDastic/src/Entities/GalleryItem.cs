/*
 * Pairs a captured image with a position, a command that takes this item, and a processing state;
 * only State raises PropertyChanged, so bound views see state changes but not later changes to the
 * other properties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MvvmCross.Core.ViewModels;

namespace BRIRIBEX.WEEDastic.Entities
{
	public class GalleryItem : INotifyPropertyChanged
	{
		public enum GalleryItemState
		{
			Queue,
			Done,
			Error,
			Process,
			Action, 
			Deleted
		}

		public CapturedImage Image { get; set; }
		public MvxCommand<GalleryItem> Command { get; set; }
		public int Position { get; set; }


		private GalleryItemState _state;
		public GalleryItemState State
		{
			get { return _state; }
			set
			{
				_state = value;
				// Raises PropertyChanged on every assignment, even when the new state equals the
				// current one.
				OnPropertyChanged ();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}

	}
}
