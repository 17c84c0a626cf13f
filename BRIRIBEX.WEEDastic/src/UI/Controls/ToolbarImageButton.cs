/*
 * A Grid-based toolbar button that stacks an image above a label. Each bindable property's changed
 * callback copies its value into one of those two child views. A tap flashes the background gray
 * for 250 ms and then runs Command, provided the button is enabled and CanExecute allows it. After
 * a run, the button ignores further command runs for 250 ms. The tap handler and its timer
 * callbacks share _initialBackgroundColor and _stopReact.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class ToolbarImageButton : Grid
    {
        /// <summary>
        /// Target of Source, Aspect, ImageHeightRequest and ImageWidthRequest.
        /// </summary>
        private readonly Image _imageActive;
        /// <summary>
        /// Target of Text and FontSize.
        /// </summary>
        private readonly Label _label;
        /// <summary>
        /// The color that timer callbacks restore once a gray flash ends.
        /// </summary>
        private Color _initialBackgroundColor;

        /// <summary>
        ///     Stop reacting to taps until wait timeout.
        /// </summary>
        private bool _stopReact;

        public ToolbarImageButton()
        {
            // Starts as AspectFit, the same as AspectProperty's default. Because the default never
            // triggers the changed callback, the two must agree.
            _imageActive = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 10, 0),
            };

            // Text = Text reads the bindable property while it still holds its default null. Later
            // Text values arrive through TextPropertyChanged.
            _label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                MinimumHeightRequest = 18,
                Text = Text,
                LineBreakMode = LineBreakMode.NoWrap,
            };

            // The tap recognizer sits on the stack, not on the Grid. The stack's 10-unit bottom
            // margin therefore lies outside the tappable area.
            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                Children = {_imageActive, _label},
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        NumberOfTapsRequired = 1,
                        Command = new Command(ImageGestureCommandExecute)
                    },
                }
            };
            // The stack is the Grid's only child.
            Children.Add(stack);

            // The flash restores the color captured here, at construction, or the BackgroundColor
            // assigned since then, which a tap captures.
            _initialBackgroundColor = BackgroundColor;
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public new static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize",
            typeof(double), typeof(ToolbarImageButton), 0.0, BindingMode.OneWay, null, FontSizePropertyChanged);

        // Public Text - Set/Get Text

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Bindable properties fire their changed callbacks only when the value changes. An
        /// unchanged default is never copied into the child views.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string),
            typeof(ToolbarImageButton), null, BindingMode.OneWay, null, TextPropertyChanged);

        // Public Source - Set/Get Source of Image

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source",
            typeof(ImageSource), typeof(ToolbarImageButton), null, BindingMode.OneWay, null, SourcePropertyChanged);

        // Public Height - Set/Get Height of Image

        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create(
            "ImageHeightRequest", typeof(double), typeof(ToolbarImageButton), 0.0, BindingMode.OneWay, null,
            ImageHeightRequestPropertyChanged);

        // Public Width - Set/Get Width of Image

        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create(
            "ImageWidthRequest", typeof(double), typeof(ToolbarImageButton), 0.0, BindingMode.OneWay, null,
            ImageWidthRequestPropertyChanged);

        // Public Command - Action to execute on tap

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
            typeof(ICommand), typeof(ToolbarImageButton), null, BindingMode.OneWay, null, CommandPropertyChanged);

        // CommandParameter - Parameter to send to command

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter",
            typeof(object), typeof(ToolbarImageButton), null, BindingMode.OneWay, null, CommandParameterChanged);

        // Public Aspect - Aspect of the image

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect",
            typeof(Aspect), typeof(ToolbarImageButton), Aspect.AspectFit,
            BindingMode.OneWay, null, AspectPropertyChanged);

        private static void ImageHeightRequestPropertyChanged(BindableObject bindable, object oldvalue,
            object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            // The cast to double cannot fail for this double-typed property.
            button._imageActive.HeightRequest = (double)newvalue;
        }

        private static void ImageWidthRequestPropertyChanged(BindableObject bindable, object oldvalue,
            object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            button._imageActive.WidthRequest = (double)newvalue;
        }

        private static void AspectPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            button._imageActive.Aspect = (Aspect)newvalue;
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            button._label.Text = (string)newvalue;
        }

        private static void FontSizePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            button._label.FontSize = (double)newvalue;
        }

        private static void SourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as ToolbarImageButton;

            button._imageActive.Source = (ImageSource)newValue;
        }

        /// <summary>
        /// Nothing is cached here. CommandParameter is read at tap time, both for CanExecute and
        /// for Execute.
        /// </summary>
        private static void CommandParameterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            //noop
        }

        /// <summary>
        /// The handler is moved from the old command to the new one, so only the current command's
        /// CanExecuteChanged stays subscribed.
        /// </summary>
        private static void CommandPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarImageButton;
            if (oldvalue != null)
            {
                ((ICommand)oldvalue).CanExecuteChanged -= button.CommandOnCanExecuteChanged;
            }
            if (newvalue != null)
            {
                ((ICommand)newvalue).CanExecuteChanged += button.CommandOnCanExecuteChanged;
            }
        }

        private void CommandOnCanExecuteChanged(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Example: with a Blue background, a tap at 0 ms saves Blue and shows Gray. A second tap
        /// at 100 ms sees Gray, keeps Blue and schedules another restore. Both restores, at 250 and
        /// 350 ms, set Blue.
        /// </summary>
        private void ImageGestureCommandExecute(object o)
        {
            // toggle background to show command has been executed

            // Keeps the color assigned by then, unless an earlier tap's gray is still showing.
            if (BackgroundColor != Color.Gray)
            {
                _initialBackgroundColor = BackgroundColor;
            }
            // The flash shows on every tap, even when no command will run.
            BackgroundColor = Color.Gray;

            // Returning false makes the timer fire only once.
            Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
            {
                BackgroundColor = _initialBackgroundColor;
                return false; // do not repeat
            });

            // Consume tap for wait timeout to prevent spamming of clickevents

            if (!_stopReact)
            {
                // If the button is disabled, has no command, or CanExecute returns false, only the
                // flash happens and the lock is not set.
                if (IsEnabled && Command != null && Command.CanExecute(CommandParameter))
                {
                    // The lock and its release timer are set up before Execute, so the lock clears
                    // after 250 ms even if Execute throws.
                    _stopReact = true;
                    Device.StartTimer(TimeSpan.FromMilliseconds(250),
                        () =>
                        {
                            _stopReact = false;
                            // The color is restored here as well, alongside the flash timer's own
                            // restore.
                            BackgroundColor = _initialBackgroundColor;
                            return false;
                        });
                    // Runs with the CommandParameter value read at the moment of the tap.
                    Command.Execute(CommandParameter);
                }
            }
        }
    }
}
