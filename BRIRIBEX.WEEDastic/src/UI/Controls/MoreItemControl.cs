/*
 * A tappable row with a fixed-size icon and a label. The Grid has five columns: 10-unit margins
 * around a 40-unit icon column and a star-sized text column. The bindable Command, Source and Text
 * properties each push their new value into the children through an Invalidate method. The Command
 * change also installs the tap recognizer. A tap shows brief feedback (a gray background on
 * Android, a fade to half opacity elsewhere), schedules its undo 150 ms later, and runs the
 * command if it can execute. On Android the label text is upper-cased.
 */
using System;
using MvvmCross.Core.ViewModels;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class MoreItemControl : Grid
    {
        private Label _label;
        private Image _image;
        private Color _backgroundColor;
        /// <summary>
        /// Used for the icon's width and height and for the icon column's width.
        /// </summary>
        private const int RowSize = 40;

        /// <summary>
        /// No tap recognizer exists until Command is first set, so until then a tap does nothing.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(MvxCommand), typeof(MoreItemControl), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) => {
            var myControl = (MoreItemControl)bindable;
            if (myControl == null) return;
            myControl.Command = (MvxCommand)newValue;
            myControl.InvalidateCommand();
        });

        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(MoreItemControl), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) => {
            var myControl = (MoreItemControl)bindable;
            if (myControl == null) return;
            myControl.Source = (ImageSource)newValue;
            myControl.InvalidateImage();
        });

        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MoreItemControl), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) => {
            var myControl = (MoreItemControl)bindable;
            if (myControl == null) return;
            myControl.Text = (string)newValue;
            myControl.InvalidateLabel();
        });

        public MvxCommand Command {
            get { return (MvxCommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ImageSource Source {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }


        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public MoreItemControl()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // Column layout is 10 | 40 | 10 | * | 10. The image goes in column 1 and the label in
            // column 3, both in row 0.
            ColumnDefinitions = new ColumnDefinitionCollection {
                new ColumnDefinition {
                    Width = 10
                },
                new ColumnDefinition {
                    Width = RowSize
                },
                new ColumnDefinition {
                    Width = 10
                },
                new ColumnDefinition {
                    Width = GridLength.Star
                },
                new ColumnDefinition {
                    Width = 10
                }
            };

            // Must run before the Children.Add calls, which need _image and _label. Source and
            // Text are still unset here, so the real values arrive later through InvalidateImage
            // and InvalidateLabel.
            InitializeControls();
            Children.Add(_image, 1, 0);
            Children.Add(_label, 3, 0);

        }

        void InitializeControls()
        {
            // The starting background is kept so the Android tap feedback can restore it; a tap
            // keeps the background set by then.
            _backgroundColor = BackgroundColor;
            _image = new Image {
                HeightRequest = RowSize,
                WidthRequest = RowSize,
                Source = Source
            };

            _label = new Label {
                Text = Text,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = Device.OnPlatform(TextAlignment.Start, TextAlignment.Center, TextAlignment.Center),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = Device.OnPlatform(LayoutOptions.Start, LayoutOptions.Center, LayoutOptions.Center),
                VerticalOptions = LayoutOptions.Center

            };
        }

        void InvalidateImage()
        {
            _image.Source = Source;
        }

        void InvalidateLabel()
        {
            // Writing the upper-cased text back re-enters TextProperty's handler. For example,
            // "Map" becomes "MAP", and the inner pass upper-cases "MAP" to the same value, so
            // SetValue changes nothing and the property settles on "MAP".
            if (Device.OS == TargetPlatform.Android)
                Text = Text?.ToUpper();
            _label.Text = Text;
        }

        void InvalidateCommand()
        {
            // One recognizer serves every command, as a tap runs the command set at that time.
            GestureRecognizers.Clear();
            GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(CommandExecute),
                NumberOfTapsRequired = 1
            });
        }

        /// <summary>
        /// On Android nothing is awaited, so the restore timer and the command start at once.
        /// Elsewhere the fade-out is awaited, so the command runs at about 250 ms and the fade back
        /// begins about 150 ms later.
        /// </summary>
        public async void CommandExecute(object anything)
        {
            if (Device.OS == TargetPlatform.Android)
            {
                // The background set by then is kept, unless a tap's gray is still showing.
                if (BackgroundColor != Color.Gray)
                    _backgroundColor = BackgroundColor;
                BackgroundColor = Color.Gray;
            }
            else
                await this.FadeTo(.5, 250);

            // Returning false makes the timer fire only once.
            Device.StartTimer(TimeSpan.FromMilliseconds(150), () => {
                if (Device.OS == TargetPlatform.Android)
                    BackgroundColor = _backgroundColor;
                else
                    this.FadeTo(1, 250);

                return false;
            });

            // The command runs only after CanExecute is checked. It runs right after the restore
            // is scheduled, not after the feedback ends.
            if (Command != null && Command.CanExecute())
                Command.Execute();
        }
    }
}
