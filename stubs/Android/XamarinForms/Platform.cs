// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, image source handlers and extensions.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V7.App;
using Stubs.Android;
using Xamarin.Forms;
using ABitmap = Android.Graphics.Bitmap;
using ABitmapFactory = Android.Graphics.BitmapFactory;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows a Forms Application: LoadApplication hands it to the host (FormsPlatform.LoadedApplication) and the
    /// activity's lifecycle drives the application's Start/Resume/Sleep; back goes to the Forms navigation first.
    /// </summary>
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application _application;
        private bool _started;

        public int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            global::Xamarin.Forms.Application.Current = application;
            FormsPlatform.LoadedApplication = application;
            // Xamarin.Forms places the ToolbarResource layout as the navigation bar inside its own
            // layout, while this stub makes the inflated toolbar the activity's whole content
            // view.
            if (ToolbarResource != 0)
                SetContentView(LayoutInflater.Inflate(ToolbarResource, null));
        }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected override void OnStart()
        {
            base.OnStart();
            if (_application != null && !_started)
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_application != null && _started)
                _application.SendResume();
        }

        protected override void OnPause()
        {
            if (_application != null)
                _application.SendSleep();
            base.OnPause();
        }

        /// <summary>The top modal page, else the main page, may take the back press (NavigationPage pops); else the activity's.</summary>
        public override void OnBackPressed()
        {
            var main = _application?.MainPage;
            if (main != null)
            {
                var modals = main.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                    return;
                }

                if (main.SendBackButtonPressed())
                    return;
            }

            base.OnBackPressed();
        }
    }

    public interface IImageSourceHandler
    {
        Task<ABitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default(CancellationToken));
    }

    /// <summary>A file path (absolute, or under the app's storage) or else a drawable of the app's resources by name.</summary>
    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<ABitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var file = (imagesource as FileImageSource)?.File;
            if (string.IsNullOrEmpty(file))
                return Task.FromResult<ABitmap>(null);
            // Xamarin.Forms tries only the path as given before the drawable by name, while this
            // stub also tries the path under DeviceSettings.DataDirectory.
            foreach (var path in new[] { file, Path.Combine(DeviceSettings.DataDirectory ?? "", file) })
            {
                if (File.Exists(path))
                    return Task.FromResult(ABitmapFactory.DecodeFile(path));
            }

            var bytes = AppResources.ReadDrawable(Path.GetFileNameWithoutExtension(file));
            return Task.FromResult(bytes == null ? null : ABitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
        }
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<ABitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default(CancellationToken))
        {
            if (!(imagesource is IStreamImageSource source))
                return null;
            using (var stream = await source.GetStreamAsync(cancelationToken).ConfigureAwait(false))
                return stream == null ? null : ABitmapFactory.DecodeStream(stream);
        }
    }

    /// <summary>Downloads the URI (file: URIs are read) and decodes it.</summary>
    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        private static readonly HttpClient Http = new HttpClient();

        public async Task<ABitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var uri = (imagesource as UriImageSource)?.Uri;
            if (uri == null)
                return null;
            if (uri.IsFile)
                return ABitmapFactory.DecodeFile(uri.LocalPath);
            try
            {
                // Xamarin.Forms reads the URI through UriImageSource, which can cache it, while
                // this stub downloads it again on every call.
                var bytes = await Http.GetByteArrayAsync(uri, cancelationToken).ConfigureAwait(false);
                return ABitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }
    }

    public static class ColorExtensions
    {
        /// <summary>Color.Default becomes transparent.</summary>
        public static AColor ToAndroid(this Color self) =>
            self.IsDefault ? AColor.Transparent : new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
    }

    public static class ViewExtensions
    {
        public static void RemoveFromParent(this AView view) => (view?.Parent as AViewGroup)?.RemoveView(view);
    }
}
