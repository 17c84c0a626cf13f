// Phone host: the user at the phone. Reads commands, runs them on the main looper, and prints the
// shown page and dialogs after each command and whenever the shown page or dialogs change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Stubs.Android;
using Xamarin.Forms;

namespace Stubs.Phone
{
    public sealed class Host
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);
        private readonly TextWriter _out;
        private readonly Dictionary<int, object> _numbered = new();
        private object[] _printedKey = Array.Empty<object>();
        private object[] _seenKey = Array.Empty<object>();
        private int _stableTicks;
        private volatile bool _busy;

        public Host(TextWriter output)
        {
            _out = output;
        }

        /// <summary>Time a command gets to take effect before the screen is printed.</summary>
        public TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(400);

        public void Write(string text)
        {
            lock (_out)
            {
                _out.Write(text.EndsWith('\n') ? text : text + "\n");
                _out.Flush();
            }
        }

        /// <summary>Renders what the phone shows now and numbers its views for the next commands; call on the looper.</summary>
        public string Screen()
        {
            _numbered.Clear();
            var page = PageText.ShownPage(FormsPlatform.LoadedApplication);
            var text = page != null
                ? PageText.Render(page, (n, e) => _numbered[n] = e)
                : $"== ({ActivityManager.Current?.GetType().Name ?? "no activity"}) ==\n";
            return text + PageText.RenderDialogs();
        }

        public void Print()
        {
            _printedKey = _seenKey = Key();
            Write(Screen());
        }

        private static object[] Key()
        {
            var page = PageText.ShownPage(FormsPlatform.LoadedApplication);
            return new object[] { ActivityManager.Current, page, page?.Title }.Concat(DialogManager.Open).ToArray();
        }

        private static bool Same(object[] a, object[] b) => a.Length == b.Length && a.Zip(b).All(p => Equals(p.First, p.Second));

        /// <summary>Prints the screen when the shown page or dialogs changed and stayed so for two polls.</summary>
        public void Watch()
        {
            if (!_busy)
            {
                var key = Key();
                if (Same(key, _printedKey))
                {
                    _stableTicks = 0;
                }
                else if (!Same(key, _seenKey))
                {
                    _seenKey = key;
                    _stableTicks = 0;
                }
                else if (++_stableTicks >= 2)
                {
                    Print();
                }
            }

            MainLooper.Instance.PostDelayed(Watch, PollInterval);
        }

        /// <summary>Runs one command (not wait/quit); call on the looper.</summary>
        public void Execute(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (_printedKey.Length == 0)
            {
                Screen();
            }

            object Target()
            {
                if (parts.Length < 2 || !int.TryParse(parts[1], out int n) || !_numbered.TryGetValue(n, out var e))
                {
                    throw new HostError($"no view numbered {(parts.Length > 1 ? parts[1] : "?")}");
                }

                return e;
            }

            try
            {
                switch (parts[0])
                {
                    case "tap":
                        PageText.Tap(Target());
                        break;
                    case "text":
                        PageText.SetText(Target(), parts.Length > 2 ? parts[2] : "");
                        break;
                    case "toggle":
                        PageText.Toggle(Target());
                        break;
                    case "item":
                        PageText.TapItem(Target(), parts.Length > 2 && int.TryParse(parts[2], out int k) ? k : throw new HostError("usage: item N K"));
                        break;
                    case "swipe":
                        PageText.Swipe(Target(), parts.Length > 2 && int.TryParse(parts[2], out int r) ? r : throw new HostError("usage: swipe N K"));
                        break;
                    case "answer":
                        var dialog = DialogManager.Open.LastOrDefault() ?? throw new HostError("no dialog is open");
                        dialog.Answer(parts.Length > 1 ? parts[1] : "ok");
                        break;
                    case "back":
                        ActivityManager.Back();
                        break;
                    case "key" when parts.Length > 1 && parts[1] == "volume":
                        ActivityManager.DispatchKey(global::Android.Views.Keycode.VolumeDown);
                        break;
                    case "network" when parts.Length > 1 && (parts[1] == "on" || parts[1] == "off"):
                        PhoneNetwork.Switch(parts[1] == "on");
                        break;
                    case "push":
                        PushService.Deliver(line.Length > 5 ? line.Substring(5) : "");
                        Write(Notifications());
                        break;
                    case "open":
                        var notifications = PushService.Notifications;
                        PushService.Open(parts.Length > 1 && int.TryParse(parts[1], out int index) && index >= 0 && index < notifications.Count
                            ? notifications[index] : throw new HostError("usage: open K (a notification listed after push)"));
                        break;
                    case "show":
                        break;
                    default:
                        throw new HostError("commands: tap N, text N words, toggle N, item N K, swipe N K, answer ok|yes|no|K, back, key volume, network off|on, push TEXT, open K, wait SECONDS, show, quit");
                }
            }
            catch (Exception e) when (e is HostError || e.TargetSite?.DeclaringType == typeof(PageText))
            {
                Write("Error: " + e.Message);
            }
        }

        private static string Notifications()
        {
            var notifications = PushService.Notifications;
            return "-- Notifications (open K) --\n" + string.Concat(notifications.Select((n, i) => $"  ({i}) {n.Title}: {n.Text}\n"));
        }

        /// <summary>Reads commands until "quit" or end of input, then cancels stop; run on a background thread.</summary>
        public void ReadCommands(TextReader input, CancellationTokenSource stop)
        {
            string line;
            while ((line = input.ReadLine()?.Trim()) != null)
            {
                if (line.Length == 0 || line.StartsWith('#'))
                {
                    continue;
                }

                Write("> " + line);
                if (line == "quit")
                {
                    stop.Cancel();
                    return;
                }

                _busy = true;
                if (line.StartsWith("wait"))
                {
                    var arg = line.Substring(4).Trim();
                    Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
                }
                else
                {
                    MainLooper.Instance.Post(() => Execute(line));
                    Thread.Sleep(Settle);
                }

                using (var printed = new ManualResetEventSlim())
                {
                    MainLooper.Instance.Post(() =>
                    {
                        try
                        {
                            Print();
                        }
                        finally
                        {
                            printed.Set();
                        }
                    });
                    printed.Wait(TimeSpan.FromSeconds(30));
                }

                _busy = false;
            }

            Thread.Sleep(Settle * 2);
            stop.Cancel();
        }

        private sealed class HostError : Exception
        {
            public HostError(string message) : base(message)
            {
            }
        }
    }
}
