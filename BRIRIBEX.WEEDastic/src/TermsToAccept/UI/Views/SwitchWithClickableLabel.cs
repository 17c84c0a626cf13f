/*
 * Lays out a LabelWithLink beside a Switch in a two-column grid and exposes three bindable
 * properties that mirror into those inner controls. The command and label text set on this view
 * flow one way into the label. The toggle state runs both ways: the switch's Toggled event writes
 * SwitchIsToogled, and a change of SwitchIsToogled writes back to the switch. A bindable property
 * raises no change when it is set to the value it already holds, so that round trip stops after
 * one pass.
 */
using System.Windows.Input;
using BRIRIBEX.WEEDastic.UI.Controls;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.TermsToAccept.UI.Views {
	public class SwitchWithClickableLabel : StackLayout {

		/// <summary>
		/// TwoWay with a null default; each new value, including null, is copied into the inner
		/// label's own command property by ClickableTextCommandChanged.
		/// </summary>
		public static readonly BindableProperty ClickableTextCommandProperty =
				BindableProperty.Create("ClickableTextCommand", typeof(ICommand), typeof(SwitchWithClickableLabel), null,
				BindingMode.TwoWay, propertyChanged: ClickableTextCommandChanged);

		public static readonly BindableProperty LabelTextProperty =
			BindableProperty.Create("LabelText", typeof(string), typeof(SwitchWithClickableLabel), null,
			BindingMode.OneWay, propertyChanged: LabelTextPropertyChanged);

		public static readonly BindableProperty SwitchIsToogledProperty =
			BindableProperty.Create("SwitchIsToogled", typeof(bool), typeof(SwitchWithClickableLabel), false,
				BindingMode.TwoWay, propertyChanged: SwitchIsToogledPropertyChanged);

		readonly LabelWithLink _labelWithLink;
		readonly Switch _switch;

		public SwitchWithClickableLabel()
		{
			Orientation = StackOrientation.Vertical;

			_labelWithLink = new LabelWithLink
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness(10, 10, 0, 0)
			};

			_switch = new Switch
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(10, 10),
				StyleId = "SettingSwitch"
			};

			// Subscribed in the constructor, so every user toggle reaches SwitchIsToogled and,
			// from there, any two-way binding on it.
			_switch.Toggled += SwitchOnToggled;

			var grid = new Grid { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };

			grid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(80),
				BindingContext = _switch,
			});

			// Inserted at index 0 after the 80-unit column was added, so the star-width label
			// column comes first and the fixed switch column second.
			grid.ColumnDefinitions.Insert(0, new ColumnDefinition
			{
				Width = GridLength.Star,
				BindingContext = _labelWithLink
			});

			grid.Children.AddHorizontal(_labelWithLink);
			grid.Children.AddHorizontal(_switch);

			Grid.SetColumn(_labelWithLink, 0);
			Grid.SetColumn(_switch, 1);

			grid.WidthRequest = Width;
			Children.Add(grid);
		}

		public ICommand ClickableTextCommand
		{
			get { return (ICommand)GetValue(ClickableTextCommandProperty); }
			set { SetValue(ClickableTextCommandProperty, value); }
		}

		private static void ClickableTextCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			(bindable as SwitchWithClickableLabel)?._labelWithLink.SetValue(LabelWithLink.ClickableTextCommandProperty, newvalue);
		}


		public string LabelText
		{
			get { return (string)GetValue(LabelTextProperty); }
			set { SetValue(LabelTextProperty, value); }
		}

		private static void LabelTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var view = bindable as SwitchWithClickableLabel;
			if (view != null)
			{
				// The text goes to TextToFormat first and is then passed to the label's
				// OnTextChanging callback, which is skipped when no callback is set.
				view._labelWithLink.TextToFormat = (string)newvalue;
				view._labelWithLink.OnTextChanging?.Invoke((string)newvalue);
			}
		}

		public bool SwitchIsToogled
		{
			get { return (bool)GetValue(SwitchIsToogledProperty); }
			set { SetValue(SwitchIsToogledProperty, value); }
		}

		private void SwitchOnToggled(object sender, ToggledEventArgs toggledEventArgs)
		{
			SwitchIsToogled = _switch.IsToggled;
		}

		private static void SwitchIsToogledPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var view = bindable as SwitchWithClickableLabel;

			if (!(bindable is SwitchWithClickableLabel))
			{
				return;
			}

			view._switch.SetValue(Switch.IsToggledProperty, newvalue);
		}
	}
}
