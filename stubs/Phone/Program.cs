// Phone host: plays the phone for the app. Sets up the phone's devices from the options, starts the
// backend stand-in, launches the app's Android head as Android would, and lets the user drive it
// with text commands on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Stubs.Android;

namespace Stubs.Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            DeviceSettings.DeniedPermissions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data":
                        data = Path.GetFullPath(value);
                        break;
                    case "--camera":
                        DeviceSettings.CameraImagePath = Path.GetFullPath(value);
                        break;
                    case "--gps" when value == "nofix":
                        DeviceSettings.GpsOnWithoutFix = true;
                        break;
                    case "--gps":
                        var ll = value.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                        DeviceSettings.GpsLatitude = ll[0];
                        DeviceSettings.GpsLongitude = ll[1];
                        break;
                    case "--deny":
                        DeviceSettings.DeniedPermissions.Add(value);
                        break;
                    default:
                        Console.Error.WriteLine("usage: Phone [--data DIR] [--camera FILE] [--gps LAT,LON|nofix] [--deny PERMISSION]...");
                        return 2;
                }

                i++;
            }

            data ??= Path.Combine(Path.GetTempPath(), "weedastic-phone-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(data);
            DeviceSettings.DataDirectory = data;
            // The app's settings name 127.0.0.1:5080; WEEDASTIC_BACKEND_URL, when set, names another port.
            var backendUrl = new Uri(Environment.GetEnvironmentVariable("WEEDASTIC_BACKEND_URL") ?? "http://127.0.0.1:5080");
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_SNS", new Uri(backendUrl, "/sns/").ToString());
            Environment.SetEnvironmentVariable("ZENBETO_PACKAGE_SERVER", new Uri(backendUrl, "/maps/").ToString());
            PhoneNetwork.Reset();

            var host = new Host(Console.Out);
            host.Write($"Phone: data {data}");
            var looper = MainLooper.Instance;
            bool trace = Environment.GetEnvironmentVariable("PHONE_TRACE") != null;
            looper.UnhandledException += e =>
            {
                host.Write("Unhandled exception: " + PageText.OneLine(e));
                if (trace)
                {
                    Console.Error.WriteLine(e);
                }
            };
            DeviceEvents.UriOpened += uri => host.Write("Opened URI: " + uri);
            if (trace)
            {
                DeviceEvents.LogWritten += (priority, tag, message) => Console.Error.WriteLine(priority + "/" + tag + ": " + message);
            }
            DeviceEvents.Notification += text => host.Write("Notification: " + text);

            var backend = Stubs.Backend.BackendServer.Start(backendUrl.Port);
            try
            {
                var types = LoadableTypes(Assembly.Load("BRIRIBEX.WEEDastic.Droid"));
                var application = types.FirstOrDefault(t => Attribute(t, "ApplicationAttribute") != null);
                var launcher = types.First(t => Attribute(t, "ActivityAttribute") is { } a
                    && a.GetType().GetProperty("MainLauncher")?.GetValue(a) is true);
                looper.Post(() =>
                {
                    if (application != null)
                    {
                        ActivityManager.StartApplication(application);
                    }

                    ActivityManager.Launch(launcher);
                });
                looper.Post(host.Watch);

                var stop = new CancellationTokenSource();
                new Thread(() => host.ReadCommands(Console.In, stop)) { IsBackground = true, Name = "stdin" }.Start();
                looper.Run(stop.Token);
            }
            finally
            {
                // Off the main thread: the looper's synchronization context no longer runs continuations.
                System.Threading.Tasks.Task.Run(backend.Dispose).Wait(TimeSpan.FromSeconds(5));
            }

            Environment.Exit(0);
            return 0;
        }

        private static Attribute Attribute(Type type, string name) =>
            type.GetCustomAttributes(false).OfType<Attribute>().FirstOrDefault(a => a.GetType().Name == name);

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
