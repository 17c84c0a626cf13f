// Stand-in for FFImageLoading.Forms (FFImageLoading.Forms.CachedImage): an Xamarin.Forms Image with
// the loading options the app sets. There is no platform image pipeline here, so the view loads
// its own source once it is in a visual tree (reads a stream source to the end), keeps IsLoading
// up meanwhile and then runs FinishCommand, as FFImageLoading does after a load succeeds or fails.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty DownsampleUseDipUnitsProperty =
            BindableProperty.Create(nameof(DownsampleUseDipUnits), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);

        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null);

        public static readonly BindableProperty FinishCommandProperty =
            BindableProperty.Create(nameof(FinishCommand), typeof(ICommand), typeof(CachedImage), null);

        private int _loadVersion;

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public bool DownsampleUseDipUnits
        {
            get => (bool)GetValue(DownsampleUseDipUnitsProperty);
            set => SetValue(DownsampleUseDipUnitsProperty, value);
        }

        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }

        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        /// <summary>Run after each load of Source, whether it succeeded or not.</summary>
        public ICommand FinishCommand
        {
            get => (ICommand)GetValue(FinishCommandProperty);
            set => SetValue(FinishCommandProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            BeginLoad();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName)
                BeginLoad();
        }

        private async void BeginLoad()
        {
            var source = Source;
            if (Parent == null || source == null)
                return;

            var version = Interlocked.Increment(ref _loadVersion);
            try
            {
                ((IImageController)this).SetIsLoading(true);
                // Loading is asynchronous, as on a device: the caller finishes building the view first.
                await Task.Yield();
                await LoadAsync(source).ConfigureAwait(true);
                if (version != Volatile.Read(ref _loadVersion))
                    return;
                ((IImageController)this).SetIsLoading(false);
                var command = FinishCommand;
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"[CachedImage] load failed: {ex.Message}");
            }
        }

        /// <summary>A stream source is read to the end; other sources need no reading here. A failed read ends the load too.</summary>
        private static async Task LoadAsync(ImageSource source)
        {
            try
            {
                if (source is StreamImageSource streamSource && streamSource.Stream != null)
                {
                    using (var stream = await streamSource.Stream(CancellationToken.None).ConfigureAwait(false))
                    {
                        if (stream != null)
                            await stream.CopyToAsync(Stream.Null).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
