/*
 * Shows a tappable image button whose look follows its state by stacking three images in one grid
 * cell and raising the one to show. IsEnabled and the command's CanExecute, rechecked on
 * CanExecuteChanged, choose between the active and disabled image. A tap shows the pressed image,
 * blocks state updates for 300 ms, then restores the state and executes the command. Source,
 * DisabledSource and PressedSource each feed one image, while Aspect and the layout options are
 * copied onto all three.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class SimpleImageStateButton : Grid
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            "Source",
            typeof(ImageSource),
            typeof(SimpleImageStateButton),
            null,
            propertyChanged: SourcePropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty DisabledSourceProperty = BindableProperty.Create(
            "DisabledSource",
            typeof(ImageSource),
            typeof(SimpleImageStateButton),
            null,
            propertyChanged: DisabledSourcePropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PressedSourceProperty = BindableProperty.Create(
            "PressedSource",
            typeof(ImageSource),
            typeof(SimpleImageStateButton),
            null,
            propertyChanged: PressedSourcePropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            "Command",
            typeof(ICommand),
            typeof(SimpleImageStateButton),
            null,
            propertyChanged: CommandPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            "CommandParameter",
            typeof(object),
            typeof(SimpleImageStateButton),
            null,
            propertyChanged: CommandParameterChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty AspectProperty = BindableProperty.Create(
            "Aspect",
            typeof(Aspect),
            typeof(SimpleImageStateButton),
            Aspect.AspectFit,
            propertyChanged: AspectPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The three images overlap in the same cell, and whichever one RaiseChild last lifted is
        /// drawn on top and seen.
        /// </summary>
        private Image _imageActive;
        private Image _imageDisabled;
        private Image _imagePressed;

        /// <summary>
        /// This is true during the 300 ms pressed phase; while it is set, ManageImageState and
        /// further taps do nothing, so the pressed image stays up and a second tap cannot queue a
        /// second execution.
        /// </summary>
        private bool _stopReact;

        public SimpleImageStateButton()
        {
            LayoutOptions centerAndExpand = LayoutOptions.CenterAndExpand;
            // Each image has its own tap recognizer because any of them may be on top. AspectFit
            // matches the Aspect property's default, which raises no change callback, so it has to
            // be set here.
            _imageActive = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = centerAndExpand,
                VerticalOptions = centerAndExpand,
                GestureRecognizers = {new TapGestureRecognizer {NumberOfTapsRequired = 1, Command = new Command(ImageGestureCommandExecute)}}
            };

            _imageDisabled = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = centerAndExpand,
                VerticalOptions = centerAndExpand,
                GestureRecognizers = {new TapGestureRecognizer {NumberOfTapsRequired = 1, Command = new Command(ImageGestureCommandExecute)}}
            };

            _imagePressed = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = centerAndExpand,
                VerticalOptions = centerAndExpand,
                GestureRecognizers = {new TapGestureRecognizer {NumberOfTapsRequired = 1, Command = new Command(ImageGestureCommandExecute)}}
            };

            // They are added in this order so the active image ends on top before any state has
            // been computed.
            Children.Add(_imageDisabled);
            Children.Add(_imagePressed);
            Children.Add(_imageActive);
            // Base properties have no callbacks in this class, so IsEnabled and the layout options
            // are tracked through PropertyChanged.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsEnabled")
            {
                ManageImageState();
            }

            if (propertyChangedEventArgs.PropertyName == "HorizontalOptions")
            {
                // The button's alignment is copied onto each image, so it also positions whichever
                // image is shown.
                _imageActive.HorizontalOptions = HorizontalOptions;
                _imageDisabled.HorizontalOptions = HorizontalOptions;
                _imagePressed.HorizontalOptions = HorizontalOptions;
            }

            if (propertyChangedEventArgs.PropertyName == "VerticalOptions")
            {
                _imageActive.VerticalOptions = VerticalOptions;
                _imageDisabled.VerticalOptions = VerticalOptions;
                _imagePressed.VerticalOptions = VerticalOptions;
            }
        }

        public ImageSource Source
        {
            get
            {
                return (ImageSource) GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        public ImageSource DisabledSource
        {
            get
            {
                return (ImageSource)GetValue(DisabledSourceProperty);
            }
            set
            {
                SetValue(DisabledSourceProperty, value);
            }
        }

        public ImageSource PressedSource
        {
            get
            {
                return (ImageSource)GetValue(PressedSourceProperty);
            }
            set
            {
                SetValue(PressedSourceProperty, value);
            }
        }

        public ICommand Command
        {
            get
            {
                return (ICommand) GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        public Aspect Aspect
        {
            get
            {
                return (Aspect)GetValue(AspectProperty);
            }
            set
            {
                SetValue(AspectProperty, value);
            }
        }

        private static void AspectPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as SimpleImageStateButton;
            if (button == null)
            {
                return;
            }
            // Aspect is applied to all three images so that switching between them does not change
            // scaling.
            button._imageActive.Aspect = (Aspect)newvalue;
            button._imageDisabled.Aspect = (Aspect)newvalue;
            button._imagePressed.Aspect = (Aspect)newvalue;
        }

        private static void SourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as SimpleImageStateButton;
            if (button == null)
            {
                return;
            }
            // Only the active image is fed here; DisabledSource and PressedSource stay separate
            // and may remain null.
            button._imageActive.Source = (ImageSource)newValue;
        }

        private static void DisabledSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as SimpleImageStateButton;
            if (button == null)
            {
                return;
            }
            button._imageDisabled.Source = (ImageSource)newValue;
        }

        private static void PressedSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as SimpleImageStateButton;
            if (button == null)
            {
                return;
            }
            button._imagePressed.Source = (ImageSource)newValue;
        }

        private static void CommandParameterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
        }

        private static void CommandPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as SimpleImageStateButton;
            if (button == null)
            {
                return;
            }
            // Detaching from the old command stops it from updating this button once it has been
            // replaced.
            if (oldvalue != null)
            {
                var iCommand = oldvalue as ICommand;
                if (iCommand != null)
                {
                    iCommand.CanExecuteChanged -= button.CommandOnCanExecuteChanged;
                }
            }
            if (newvalue != null)
            {
                var iCommand = newvalue as ICommand;
                if (iCommand != null)
                {
                    iCommand.CanExecuteChanged += button.CommandOnCanExecuteChanged;
                }
            }

            // The state is re-evaluated at once because the new command's CanExecute may differ
            // and no CanExecuteChanged has fired for it yet.
            button.ManageImageState();
        }

        /// <summary>
        /// This runs on the command's CanExecuteChanged, so a command that becomes runnable or not
        /// switches the image without any property change on the button.
        /// </summary>
        private void CommandOnCanExecuteChanged(object sender, EventArgs eventArgs)
        {
            ManageImageState();
        }

        /// <summary>
        /// A disabled button always shows the disabled state. An enabled one is active when it has
        /// no command or when CanExecute(CommandParameter) returns true, and disabled otherwise.
        /// </summary>
        private void ManageImageState()
        {
            if (_stopReact)
            {
                return;
            }

            if (IsEnabled)
            {
                SetImage(Command == null || Command.CanExecute(CommandParameter) ? ImageStateEnum.Active : ImageStateEnum.Disabled);
            }
            else
            {
                SetImage(ImageStateEnum.Disabled);
            }
        }

        private void ImageGestureCommandExecute(object o)
        {
            // Taps are ignored unless the command can run now, so a button with no command never
            // shows the pressed image.
            if (!_stopReact && IsEnabled && Command != null && Command.CanExecute(CommandParameter))
            {
                _stopReact = true;
                SetImage(ImageStateEnum.Pressed);
                // The callback returns false, so the timer fires once. The state is restored
                // before Execute runs, so a CanExecuteChanged raised during Execute is handled
                // normally.
                Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
                {
                    _stopReact = false;
                    ManageImageState();
                    Command.Execute(CommandParameter);
                    return false;
                });
            }
        }

        private void SetImage(ImageStateEnum state)
        {
            switch (state)
            {
                case ImageStateEnum.Active:
                    RaiseChild(_imageActive);
                    break;
                case ImageStateEnum.Disabled:
                    // Without a DisabledSource the active image is shown instead, so being
                    // disabled alone never leaves the button blank.
                    if (DisabledSource != null)
                    {
                        RaiseChild(_imageDisabled);
                    }
                    else
                    {
                        RaiseChild(_imageActive);
                    }
                    break;
                case ImageStateEnum.Pressed:
                    // Without a PressedSource nothing is raised, and the current image stays
                    // visible through the pressed phase.
                    if (PressedSource != null)
                    {
                        RaiseChild(_imagePressed);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }
    }
}
