/*
 * A label that runs a bound command when tapped, swapping in a new tap recognizer whenever Command
 * changes.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
	public class LabelButton :Label
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LabelButton));
		
		TapGestureRecognizer _tapGestureRecognizer;

		public LabelButton()
		{
			// Command still holds its null default here, so this first recognizer has no command.
			_tapGestureRecognizer = new TapGestureRecognizer() { Command = Command };
			GestureRecognizers.Add(_tapGestureRecognizer);
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == nameof(Command))
			{
				// The old recognizer is removed first, so a null Command leaves the label with no
				// tap handling at all.
				GestureRecognizers.Remove(_tapGestureRecognizer);
				if (Command == null)
				{
					return;
				}
				_tapGestureRecognizer = new TapGestureRecognizer() { Command = Command };
				GestureRecognizers.Add(_tapGestureRecognizer);
			}
		}
		/// <summary>
		/// Computed on each read: gray when disabled, otherwise RGB 65, 114, 184.
		/// </summary>
		public Color CurrentTextColor
		{
			get
			{
				if (!IsEnabled)
				{
					return Color.Gray;
				}
				return Color.FromRgb(65, 114, 184);
			}
		}

	}
}
