// Stand-in for Xamarin.Forms' Android platform (part of the Android stand-in): platform services over the MainLooper,
// system resources, and renderers made from [assembly: ExportRenderer] attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;

namespace Stubs.Android
{
    public static class FormsPlatform
    {
        private static readonly object Lock = new object();
        private static Dictionary<Type, Type> _renderers;
        private static int _scannedAssemblies;
        private static bool _initialized;

        private static Xamarin.Forms.Application _loadedApplication;

        public static Xamarin.Forms.Application LoadedApplication
        {
            get => _loadedApplication;
            internal set
            {
                if (_loadedApplication != null)
                    _loadedApplication.DescendantAdded -= OnDescendantAdded;
                _loadedApplication = value;
                if (value != null)
                    value.DescendantAdded += OnDescendantAdded;
            }
        }

        /// <summary>As Android's navigation does, a pushed page's views get their renderers at once, before the app binds the page.</summary>
        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement view)
                GetOrCreateRenderer(view);
        }

        private static WeakReference<Page> _shownPage = new WeakReference<Page>(null);

        /// <summary>
        /// Tells pages when they come onto the screen and leave it, as Android's page renderers do:
        /// the page shown is the top modal page, else the current page of the navigation. Its views'
        /// renderers are made (if the push has not made them), and it is laid out.
        /// </summary>
        internal static void UpdateShownPage()
        {
            var main = LoadedApplication?.MainPage;
            var modals = main?.Navigation.ModalStack;
            var shown = modals != null && modals.Count > 0 ? modals[modals.Count - 1] : main;
            while (shown is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                shown = navigationPage.CurrentPage;

            _shownPage.TryGetTarget(out var previous);
            if (shown == previous)
                return;
            _shownPage = new WeakReference<Page>(shown);
            ((IPageController)previous)?.SendDisappearing();
            foreach (var view in ((IElementController)shown)?.Descendants().OfType<VisualElement>() ?? Enumerable.Empty<VisualElement>())
            {
                GetOrCreateRenderer(view);
                view.IsPlatformEnabled = true;
            }

            ((IPageController)shown)?.SendAppearing();
            if (shown == null)
                return;
            // As on the phone, the shown page is laid out at the screen's size, so its views get their bounds.
            shown.IsPlatformEnabled = true;
            shown.Layout(new Rectangle(0, 0, DeviceSettings.ScreenWidthPixels / DeviceSettings.Density,
                DeviceSettings.ScreenHeightPixels / DeviceSettings.Density));
        }

        /// <summary>Sets Device.PlatformServices and the system resources provider; safe to call twice.</summary>
        public static void Init(AContext context)
        {
            lock (Lock)
            {
                if (_initialized)
                    return;
                _initialized = true;
                Device.PlatformServices = new AndroidPlatformServices();
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            }
        }

        /// <summary>
        /// The renderer named by [assembly: ExportRenderer] for the element's type (most derived type wins; an app's
        /// export wins over the platform's own), made once per element; null when none is exported.
        /// </summary>
        public static IVisualElementRenderer GetOrCreateRenderer(VisualElement element)
        {
            if (element == null)
                return null;
            var existing = Platform.GetRenderer(element);
            if (existing != null)
                return existing;
            var type = FindRendererType(element.GetType());
            // When no export matches, the stub returns null and the element gets no renderer,
            // whereas Forms on Android falls back to a default renderer.
            if (type == null)
                return null;
            var context = Forms.Context ?? ActivityManager.Current ?? (AContext)ActivityManager.Application;
            var ctor = type.GetConstructor(new[] { typeof(AContext) });
            var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            Platform.SetRenderer(element, renderer);
            Forms.SendViewInitialized(element, renderer.View);
            return renderer;
        }

        private static Type FindRendererType(Type elementType)
        {
            lock (Lock)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
                if (_renderers == null || assemblies.Length != _scannedAssemblies)
                {
                    _scannedAssemblies = assemblies.Length;
                    _renderers = new Dictionary<Type, Type>();
                    var platform = typeof(FormsPlatform).Assembly;
                    foreach (var assembly in assemblies.OrderBy(a => a == platform ? 0 : 1))
                    {
                        foreach (var export in assembly.GetCustomAttributes<ExportRendererAttribute>())
                        {
                            if (typeof(IVisualElementRenderer).IsAssignableFrom(export.RendererType))
                                _renderers[export.ViewType] = export.RendererType;
                        }
                    }
                }

                for (var type = elementType; type != null; type = type.BaseType)
                {
                    if (_renderers.TryGetValue(type, out var renderer))
                        return renderer;
                }

                return null;
            }
        }

        /// <summary>The screen's size and density, as Forms reads them for its layout.</summary>
        private sealed class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(DeviceSettings.ScreenWidthPixels, DeviceSettings.ScreenHeightPixels);

            public override Size ScaledScreenSize => new Size(DeviceSettings.ScreenWidthPixels / DeviceSettings.Density,
                DeviceSettings.ScreenHeightPixels / DeviceSettings.Density);

            public override double ScalingFactor => DeviceSettings.Density;
        }

        /// <summary>
        /// Gives fixed font sizes for the system text styles, whereas Forms on Android builds these
        /// styles from the theme's text appearance attributes.
        /// </summary>
        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var dictionary = new ResourceDictionary();
                void Add(string key, double size) =>
                    dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
                Add(Device.Styles.TitleStyleKey, 24);
                Add(Device.Styles.SubtitleStyleKey, 16);
                Add(Device.Styles.BodyStyleKey, 16);
                Add(Device.Styles.CaptionStyleKey, 12);
                Add(Device.Styles.ListItemTextStyleKey, 16);
                Add(Device.Styles.ListItemDetailTextStyleKey, 14);
                return dictionary;
            }
        }
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !MainLooper.Instance.IsCurrentThread;

        /// <summary>
        /// Always Light here, whereas Forms on Android reports the theme from the device's
        /// night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Instance.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, whereas Forms on Android maps known platform color
        /// names to Android's colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Files go into an .isolated folder under DataDirectory, or under the temp folder when
        /// that is null; the constructor creates the folder. Forms on Android uses .NET isolated
        /// storage instead.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new IsolatedStorage(Path.Combine(DeviceSettings.DataDirectory ?? Path.GetTempPath(), ".isolated"));

        public void OpenUriAction(Uri uri) => DeviceEvents.OpenUri(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                    MainLooper.Instance.PostDelayed(Tick, interval);
            }

            MainLooper.Instance.PostDelayed(Tick, interval);
        }

        /// <summary>Android has no such thing; the current activity is finished.</summary>
        public void QuitApplication() => ActivityManager.Current?.Finish();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var renderer = FormsPlatform.GetOrCreateRenderer(view);
            return renderer?.GetDesiredSize((int)Math.Min(int.MaxValue, widthConstraint * DeviceSettings.Density),
                                            (int)Math.Min(int.MaxValue, heightConstraint * DeviceSettings.Density)) ?? new SizeRequest();
        }

        /// <summary>
        /// Signals every 16 ms on the MainLooper, whatever the screen's refresh rate, whereas Forms
        /// on Android drives its ticker from display frames.
        /// </summary>
        private sealed class LooperTicker : Ticker
        {
            private bool _enabled;

            protected override void EnableTimer()
            {
                if (_enabled)
                    return;
                _enabled = true;
                MainLooper.Instance.PostDelayed(Tick, TimeSpan.FromMilliseconds(16));
            }

            protected override void DisableTimer() => _enabled = false;

            private void Tick()
            {
                if (!_enabled)
                    return;
                SendSignals();
                MainLooper.Instance.PostDelayed(Tick, TimeSpan.FromMilliseconds(16));
            }
        }

        private sealed class IsolatedStorage : IIsolatedStorageFile
        {
            private readonly string _root;

            public IsolatedStorage(string root)
            {
                _root = root;
                Directory.CreateDirectory(root);
            }

            private string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
