/*
 * An image control that acts as a button: a tap runs a bound MvvmCross command, and the shown
 * image is switched between enabled, disabled and pressed images. The bindable properties for the
 * enabled image and for IsEnabled call InvalidateState when they change, so the shown image
 * follows the enabled state. Changing the disabled image does not refresh the shown image until
 * InvalidateState runs again, and the pressed image is only used by the tap. The tap handler and
 * InvalidateState both write Source, so the pressed image stays until InvalidateState runs again.
 */
using System.Windows.Input;
using FFImageLoading.Forms;
using MvvmCross.Core.ViewModels;
using Xamarin.Forms;


namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class CachedImageButton : CachedImage
    {
        public static readonly BindableProperty PressedSourceProperty = BindableProperty.Create(nameof(PressedSource), typeof(ImageSource),
            typeof(Image), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) =>
                ((CachedImageButton)bindable).PressedSource = (ImageSource)newValue);

        public static readonly BindableProperty DisabledSourceProperty = BindableProperty.Create(nameof(DisabledSource), typeof(ImageSource),
            typeof(Image), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) =>
                ((CachedImageButton)bindable).DisabledSource = (ImageSource)newValue);

        /// <summary>
        /// A new enabled image is shown at once, through InvalidateState.
        /// </summary>
        public static readonly BindableProperty EnabledSourceProperty = BindableProperty.Create(nameof(EnabledSource), typeof(ImageSource),
            typeof(Image), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) =>
            {
                ((CachedImageButton)bindable).EnabledSource = (ImageSource)newValue;
                ((CachedImageButton)bindable).InvalidateState();
            });

        /// <summary>
        /// Typed as MvxCommand, so the tap calls its parameterless Execute.
        /// </summary>
        public static readonly BindableProperty ExecutionCommandProperty = BindableProperty.Create(nameof(ExecutionCommand), typeof(MvxCommand),
            typeof(Image), null, BindingMode.Default, propertyChanged: (bindable, value, newValue) =>
                ((CachedImageButton)bindable).ExecutionCommand = (MvxCommand)newValue);

        /// <summary>
        /// IsEnabled read in this class is the inherited VisualElement property. This field's
        /// change handler copies the value there and then refreshes the image.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Image), true, BindingMode.Default,
            propertyChanged: (bindable, value, newValue) =>
            {
                ((CachedImageButton)bindable).IsEnabled = (bool)newValue;
                ((CachedImageButton)bindable).InvalidateState();
            });

        public ImageSource PressedSource
        {
            get { return (ImageSource)GetValue(PressedSourceProperty); }
            set { SetValue(PressedSourceProperty, value); }
        }

        public ImageSource DisabledSource
        {
            get { return (ImageSource)GetValue(DisabledSourceProperty); }
            set { SetValue(DisabledSourceProperty, value); }
        }

        public ImageSource EnabledSource
        {
            get { return (ImageSource)GetValue(EnabledSourceProperty); }
            set { SetValue(EnabledSourceProperty, value); }
        }

        public MvxCommand ExecutionCommand
        {
            get { return (MvxCommand)GetValue(ExecutionCommandProperty); }
            set { SetValue(ExecutionCommandProperty, value); }
        }

        public CachedImageButton()
        {
            // FFImageLoading decodes the image at the view's size instead of at full resolution.
            DownsampleToViewSize = true;
            // The TransitionCommand getter builds a new Command on each read, and only this line
            // reads it, so the control has one recognizer.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = TransitionCommand });
        }

        private ICommand TransitionCommand =>
            new Command(() =>
            {
                // Without a command, a tap neither swaps the image nor does anything else.
                if (ExecutionCommand == null) return;

                // IsEnabled only decides whether the image is swapped. The Execute call below does
                // not check it.
                if (PressedSource != null && IsEnabled)
                    Source = PressedSource;

                ExecutionCommand.Execute();
            });

        /// <summary>
        /// Picks the enabled or disabled image by IsEnabled. A missing candidate leaves Source as
        /// it is; for example, if the control is disabled and has no DisabledSource, it keeps
        /// showing the enabled or pressed image.
        /// </summary>
        public void InvalidateState()
        {
            if (IsEnabled)
            {
                if (EnabledSource == null) return;
                Source = EnabledSource;
            }
            else
            {
                if (DisabledSource == null) return;
                Source = DisabledSource;
            }
        }
    }
}
