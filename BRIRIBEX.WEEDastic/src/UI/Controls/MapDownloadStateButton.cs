/*
 * A Grid with one image that shows a map download state and passes taps to a bound command.
 * ButtonState holds the state as text. Its change handler parses the text into a MapDownloadState,
 * and UpdateImageWithState maps each state to an embedded image resource that LoadImage sets on
 * the image. The constructor shows the download image before any state is bound. A tap runs
 * Command with CommandParameter, whichever state is shown.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class MapDownloadStateButton : Grid
    {
        /// <summary>
        /// The only child. Its Source is replaced on every state change that parses.
        /// </summary>
        private readonly Image _image;

        /// <summary>
        /// Takes the state as text, parsed case-sensitively into a MapDownloadState. For example,
        /// "Pause" shows the pause image, while "pause" is ignored.
        /// </summary>
        public static readonly BindableProperty ButtonStateProperty = BindableProperty.Create("ButtonState",
            typeof(string),
            typeof(MapDownloadStateButton),
            propertyChanged: SourcePropertyChanged);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(MapDownloadStateButton));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(MapDownloadStateButton));

        public MapDownloadStateButton()
        {
            _image = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Command and CommandParameter are read at tap time, so values bound later are used. A
            // null Command makes the tap do nothing.
            _image.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() => { Command?.Execute(CommandParameter); })
            });

            Children.Add(_image);
            // The default image, shown before ButtonState is first set.
            LoadImage("BRIRIBEX.WEEDastic.Images.download.png");
        }

        public string ButtonState
        {
            get { return (string)GetValue(ButtonStateProperty); }
            set { SetValue(ButtonStateProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        private static void SourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as MapDownloadStateButton;
            MapDownloadState downloadState;

            // Text that does not parse, including null, is ignored and the current image stays.
            if (Enum.TryParse((string)newValue, out downloadState))
            {
                control?.UpdateImageWithState(downloadState);
            }
        }

        /// <summary>
        /// Downloaded shows the trash image, the others show an image named after the state.
        /// </summary>
        private void UpdateImageWithState(MapDownloadState downloadState)
        {
            switch (downloadState)
            {
                case MapDownloadState.Download:
                    LoadImage("BRIRIBEX.WEEDastic.Images.download.png");
                    break;
                case MapDownloadState.Refresh:
                    LoadImage("BRIRIBEX.WEEDastic.Images.refresh.png");
                    break;
                case MapDownloadState.Pause:
                    LoadImage("BRIRIBEX.WEEDastic.Images.pause.png");
                    break;
                case MapDownloadState.Play:
                    LoadImage("BRIRIBEX.WEEDastic.Images.play.png");
                    break;
                case MapDownloadState.Downloaded:
                    LoadImage("BRIRIBEX.WEEDastic.Images.trash.png");
                    break;
                default:
                    // Enum.TryParse also accepts numeric text, so a number outside the five
                    // handled states arrives here and throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void LoadImage(string imageName)
        {
            // The names are embedded-resource names, and no assembly is passed.
            _image.Source = ImageSource.FromResource(imageName, (Assembly)null);
        }
    }
}
