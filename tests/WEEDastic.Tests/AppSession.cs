using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Bootstrapping.Adjust;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt.SQLite;
using BRIRIBEX.WEEDastic.UI.Views.Droid;
using Stubs.Android;
using Stubs.Backend;
using Stubs.Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WEEDastic.Tests
{
    /// <summary>
    /// Starts the app as the phone does (the Application class, then SplashScreen) on a fresh or
    /// given data folder, with the backend stand-in on a free loopback port, and drives it with the
    /// phone host's commands.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly IDisposable _backend;
        private readonly Host _host = new Host(TextWriter.Null);
        private readonly Thread _looperThread;
        private readonly System.Collections.Generic.List<Exception> _errors = new System.Collections.Generic.List<Exception>();

        public AppSession(string dataDirectory = null, string camera = null)
        {
            DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "weedastic-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDirectory);

            // A new process starts with a new database check and empty queues.
            typeof(PersistenceContextBase).GetField("HasDatastoreInitializationCheckBeenPerformed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            ActivityManager.Reset();
            PushService.Reset();
            PhoneNetwork.Reset();

            Port = FreePort();
            BackendUrl = "http://127.0.0.1:" + Port;
            System.Environment.SetEnvironmentVariable("WEEDASTIC_BACKEND_URL", BackendUrl);
            System.Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_SNS", BackendUrl + "/sns/");
            System.Environment.SetEnvironmentVariable("ZENBETO_PACKAGE_SERVER", BackendUrl + "/maps/");
            _backend = BackendServer.Start(Port);

            DeviceSettings.DataDirectory = DataDirectory;
            DeviceSettings.CameraImagePath = camera;
            DeviceSettings.GpsLatitude = 50.77;
            DeviceSettings.GpsLongitude = 7.27;

            MainLooper.Instance.UnhandledException += OnUnhandledException;
            DeviceEvents.UriOpened += OnUriOpened;
            _looperThread = new Thread(() => MainLooper.Instance.Run(_stop.Token)) { IsBackground = true, Name = "main" };
            _looperThread.Start();
            OnUi(() =>
            {
                ActivityManager.StartApplication(typeof(GlobalApplication));
                ActivityManager.Launch(typeof(SplashScreen));
            });
        }

        public string DataDirectory { get; }

        public int Port { get; }

        public string BackendUrl { get; }

        /// <summary>Runs <paramref name="function"/> on the app's UI thread and returns its result.</summary>
        public T OnUi<T>(Func<T> function)
        {
            var done = new TaskCompletionSource<T>();
            MainLooper.Instance.Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.Wait(TimeSpan.FromSeconds(30)) ? done.Task.Result : throw new TimeoutException("UI thread did not answer.");
        }

        public void OnUi(Action action) => OnUi(() => { action(); return true; });

        /// <summary>The shown page and dialogs, as the phone host prints them.</summary>
        public string Screen() => OnUi(_host.Screen);

        /// <summary>Waits until the screen contains <paramref name="text"/> and returns it.</summary>
        public string WaitFor(string text, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            string screen;
            while (!(screen = Screen()).Contains(text))
            {
                if (DateTime.UtcNow > until) throw new TimeoutException($"'{text}' not shown; the screen is:\n{screen}\n{string.Join("\n", _errors)}");
                Thread.Sleep(100);
            }

            return screen;
        }

        /// <summary>Runs a phone host command (tap N, text N words, toggle N, item N K, answer K, back, key volume) on the screen as last printed.</summary>
        public void Do(string command)
        {
            OnUi(() => _host.Execute(command));
            Thread.Sleep(300);
        }

        /// <summary>
        /// The number the screen gives the first line that contains <paramref name="text"/>, or the
        /// numbered view that holds that line.
        /// </summary>
        public int NumberOf(string text)
        {
            var lines = Screen().Split('\n');
            var index = Array.FindIndex(lines, l => l.Contains(text));
            while (index > 0 && !lines[index].TrimStart().StartsWith("[")) index--;
            if (index < 0) throw new InvalidOperationException($"'{text}' is not shown:\n{string.Join("\n", lines)}");
            var line = lines[index].TrimStart();
            return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
        }

        /// <summary>Taps the view whose line contains <paramref name="text"/>.</summary>
        public void Tap(string text) => Do("tap " + NumberOf(text));

        /// <summary>Accepts the terms and closes the tutorial, as a user does at the first start.</summary>
        public AppSession PastFirstRun()
        {
            WaitFor("Before you start");
            Do("toggle " + (NumberOf("conditions of use") + 1));
            Do("toggle " + (NumberOf("data privacy") + 1));
            Tap("Button \"Accept\"");
            WaitFor("Button \"Close\"");
            Tap("Button \"Close\"");
            WaitFor("Button \"Camera\"");
            return this;
        }

        /// <summary>What the backend stand-in recorded at <paramref name="endpoint"/>, e.g. "conditions-of-use-acceptance".</summary>
        public Newtonsoft.Json.Linq.JArray Recorded(string endpoint)
        {
            // The app's own credentials for its recognition endpoint.
            var settings = Resolve<BRIRIBEX.WEEDastic.ConfigurationMgmt.IBackendConfigurationManager>();
            var credentials = settings.WeedRecognitionEndpointBasicAuthUser + ":" + settings.WeedRecognitionEndpointBasicAuthPassword;
            using (var client = new System.Net.Http.HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(credentials)));
                return Newtonsoft.Json.Linq.JArray.Parse(client.GetStringAsync(BackendUrl + "/prod/" + endpoint).Result);
            }
        }

        /// <summary>Resolves a service from the app's container.</summary>
        public T Resolve<T>() where T : class => OnUi(() => MvvmCross.Platform.Mvx.Resolve<T>());

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The URIs the app asked the device to open.</summary>
        public System.Collections.Generic.List<Uri> OpenedUris { get; } = new System.Collections.Generic.List<Uri>();

        private void OnUriOpened(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
        }

        private void OnUnhandledException(Exception e)
        {
            lock (_errors) _errors.Add(e);
        }

        public void Dispose()
        {
            MainLooper.Instance.UnhandledException -= OnUnhandledException;
            DeviceEvents.UriOpened -= OnUriOpened;
            _stop.Cancel();
            _looperThread.Join(TimeSpan.FromSeconds(5));
            Task.Run(_backend.Dispose).Wait(TimeSpan.FromSeconds(5));
        }
    }
}
