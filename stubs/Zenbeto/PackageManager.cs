// Stand-in for the map SDK's offline package manager (Zenbeto.PackageManager): the package list and
// packages come over HTTP from the server named by ZENBETO_PACKAGE_SERVER ({base}packages.json,
// {base}packages/{id}); downloaded packages are files in the manager's folder. A listed package
// covers its "bounds" (west, south, east, north in WGS84 degrees). It follows the engine's licence:
// unlicensed (and the placeholder key never licenses it), Start fails, a list download reports a
// failed list and each package download fails for want of an offline plan. Only the test assembly,
// which sees this assembly's internals, passes a manager behind that check by its own call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using Zenbeto.Core;
using Zenbeto.Projections;

[assembly: InternalsVisibleTo("WEEDastic.Tests")]

namespace Zenbeto.PackageManager {
    public enum PackageAction { PackageActionReady, PackageActionWaiting, PackageActionDownloading, PackageActionCopying, PackageActionRemoving }
    public enum PackageErrorType { PackageErrorTypeSystem, PackageErrorTypeConnection, PackageErrorTypeNoOfflinePlan }

    public class PackageStatus : SwigObject {
        internal PackageStatus(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public PackageAction CurrentAction => (PackageAction)N.Get<int>("CurrentAction");
        public float Progress => N.Get<float>("Progress");
    }

    public class PackageInfo : SwigObject {
        internal PackageInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        private PackageRecord R => N.Get<PackageRecord>("Record");
        public string PackageId => R.Id;
        public int Version => R.Version;
        public ulong Size => R.Size;
        public string Name => GetNames("en").FirstOrDefault() ?? R.Names?.Values.FirstOrDefault()?.FirstOrDefault() ?? R.Id;
        public IList<string> GetNames(string language) =>
            R.Names != null && R.Names.TryGetValue(language, out var n) ? n.ToList() : new List<string>();
    }

    public class PackageInfoVector : SwigObject, IEnumerable<PackageInfo> {
        internal PackageInfoVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public IEnumerator<PackageInfo> GetEnumerator() =>
            ((ListNative)N).Items.Select(o => new PackageInfo(Engine.New(o), true)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ZenbetoPackageManager : SwigObject {
        internal ZenbetoPackageManager(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        /// <summary>A package manager keeping its packages in <paramref name="dataFolder"/>; the stand-in has one
        /// package source, the server named by ZENBETO_PACKAGE_SERVER.</summary>
        public ZenbetoPackageManager(string source, string dataFolder) : this(Engine.New(new PackageManagerNative(dataFolder)), true) { }

        private PackageManagerNative M => (PackageManagerNative)N;

        public PackageManagerListener PackageManagerListener {
            set {
                M.Listener = value == null ? null : Engine.Obj(PackageManagerListener.getCPtr(value));
                M.Set("ListenerRef", value);
            }
        }

        public PackageInfoVector ServerPackages => new PackageInfoVector(Engine.New(Engine.Vector("PackageInfoVector", M.Server())), true);
        public PackageInfoVector LocalPackages => new PackageInfoVector(Engine.New(Engine.Vector("PackageInfoVector", M.Local())), true);
        public int ServerPackageListAge => M.ListAge;

        public PackageInfo GetLocalPackage(string packageId) =>
            M.Local().FirstOrDefault(p => p.Get<PackageRecord>("Record").Id == packageId) is NObj o ? new PackageInfo(Engine.New(o), true) : null;

        /// <summary>The listed packages whose area holds the position (given in <paramref name="projection"/>).</summary>
        public PackageInfoVector SuggestPackages(MapPos mapPos, Projection projection) {
            var p = projection.ToWgs84(mapPos);
            return new PackageInfoVector(Engine.New(Engine.Vector("PackageInfoVector", M.Server(r =>
                r.Bounds?.Length == 4 && p.X >= r.Bounds[0] && p.Y >= r.Bounds[1] && p.X <= r.Bounds[2] && p.Y <= r.Bounds[3]))), true);
        }

        public bool Start() => M.Start();
        public bool StartPackageListDownload() => M.Enqueue(null, PackageManagerNative.JobKind.List);
        public bool StartPackageDownload(string packageId) => M.Enqueue(packageId, PackageManagerNative.JobKind.Download);
        public bool StartPackageRemove(string packageId) => M.Enqueue(packageId, PackageManagerNative.JobKind.Remove);
        public void SetPackagePriority(string packageId, int priority) => M.SetPriority(packageId, priority);

        /// <summary>A test's own call: this manager then acts as a licensed one. Nothing else calls it.</summary>
        internal void TestBehindTheLicence() => M.TestLicensed = true;
    }

    internal sealed class PackageRecord {
        public string Id { get; set; }
        public int Version { get; set; }
        public ulong Size { get; set; }
        public Dictionary<string, string[]> Names { get; set; }
        public double[] Bounds { get; set; }
    }

    /// <summary>The engine side of a package manager: a job queue run by one worker thread once
    /// started; jobs with a negative priority wait (a running download stops and restarts later).</summary>
    internal sealed class PackageManagerNative : NObj {
        public enum JobKind { List, Download, Remove }

        private sealed class Job {
            public string Id;
            public JobKind Kind;
            public int Priority;
            public bool Cancelled;
        }

        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
        private readonly string _folder;
        private readonly List<Job> _jobs = new List<Job>();
        private readonly Dictionary<string, NObj> _status = new Dictionary<string, NObj>();
        private List<PackageRecord> _server, _local;
        private Thread _worker;
        private bool _running;
        public NObj Listener;
        public bool TestLicensed;

        private bool Licensed => MapViewNative.LicenseRegistered || TestLicensed;

        public PackageManagerNative(string folder) : base("ZenbetoPackageManager") {
            _folder = folder;
            Directory.CreateDirectory(folder);
            _server = Load("serverpackages.json");
            _local = Load("localpackages.json").Where(p => File.Exists(DataPath(p.Id))).ToList();
        }

        private string DataPath(string id) => Path.Combine(_folder, id + ".pkg");

        private List<PackageRecord> Load(string file) {
            try {
                var path = Path.Combine(_folder, file);
                return File.Exists(path) ? JsonSerializer.Deserialize<List<PackageRecord>>(File.ReadAllText(path), Json) : new List<PackageRecord>();
            } catch (Exception e) {
                Utils.Log.Warn("Package manager: unreadable " + file + ": " + e.Message);
                return new List<PackageRecord>();
            }
        }

        private void Save(string file, List<PackageRecord> records) =>
            File.WriteAllText(Path.Combine(_folder, file), JsonSerializer.Serialize(records, Json));

        private static NObj Info(PackageRecord r) => new NObj("PackageInfo").Set("Record", r);

        public IEnumerable<NObj> Server(Func<PackageRecord, bool> where = null) { lock (_jobs) return _server.Where(where ?? (r => true)).Select(Info).ToList(); }

        public IEnumerable<NObj> Local() { lock (_jobs) return _local.Select(Info).ToList(); }

        private NObj Status(string id) { lock (_jobs) return _status.TryGetValue(id, out var s) ? s : null; }

        /// <summary>Seconds since the package list was downloaded; int.MaxValue before the first list.</summary>
        public int ListAge {
            get {
                var path = Path.Combine(_folder, "serverpackages.json");
                return File.Exists(path) ? (int)Math.Min(int.MaxValue, (DateTime.UtcNow - File.GetLastWriteTimeUtc(path)).TotalSeconds) : int.MaxValue;
            }
        }

        public bool Start() {
            if (!Licensed) {
                Utils.Log.Error("Package manager not started: no map licence is registered.");
                return false;
            }
            lock (_jobs) {
                _running = true;
                if (_worker == null) {
                    _worker = new Thread(Work) { IsBackground = true, Name = "PackageManager" };
                    _worker.Start();
                }
                Monitor.PulseAll(_jobs);
            }
            return true;
        }

        public bool Enqueue(string id, JobKind kind) {
            if (!Licensed && kind != JobKind.Remove) {
                ThreadPool.QueueUserWorkItem(_ => {
                    if (kind == JobKind.List) Engine.Fire(Listener, 1);
                    else Engine.Fire(Listener, 5, id, VersionOf(id), (int)PackageErrorType.PackageErrorTypeNoOfflinePlan);
                });
                return false;
            }
            lock (_jobs) {
                if (kind == JobKind.Download && !_server.Any(p => p.Id == id)) return false;
                if (kind == JobKind.Remove) {
                    var pending = _jobs.FirstOrDefault(j => j.Id == id && j.Kind == JobKind.Download);
                    if (pending != null) {
                        pending.Cancelled = true;
                        _jobs.Remove(pending);
                        _status.Remove(id);
                        var version = _server.FirstOrDefault(p => p.Id == id)?.Version ?? 0;
                        ThreadPool.QueueUserWorkItem(_ => Engine.Fire(Listener, 3, id, version));
                        return true;
                    }
                    if (!_local.Any(p => p.Id == id)) return false;
                }
                if (_jobs.Any(j => j.Id == id && j.Kind == kind)) return true;
                _jobs.Add(new Job { Id = id, Kind = kind, Priority = kind == JobKind.List ? int.MaxValue : 0 });
                Monitor.PulseAll(_jobs);
            }
            if (kind != JobKind.List) Report(id, PackageAction.PackageActionWaiting, 0);
            return true;
        }

        public void SetPriority(string id, int priority) {
            lock (_jobs) {
                foreach (var j in _jobs.Where(j => j.Id == id)) j.Priority = priority;
                Monitor.PulseAll(_jobs);
            }
            if (priority < 0 && Status(id) is NObj s) Report(id, (PackageAction)s.Get<int>("CurrentAction"), s.Get<float>("Progress"));
        }

        private int VersionOf(string id) { lock (_jobs) return (_server.Concat(_local).FirstOrDefault(p => p.Id == id)?.Version) ?? 0; }

        private void Report(string id, PackageAction action, float progress) {
            var s = new NObj("PackageStatus").Set("CurrentAction", (int)action).Set("Progress", progress);
            lock (_jobs) _status[id] = s;
            Engine.Fire(Listener, 2, id, VersionOf(id), Engine.New(s));
        }

        private void Work() {
            while (true) {
                Job job;
                lock (_jobs) {
                    while ((job = _running ? _jobs.Where(j => j.Priority >= 0).OrderByDescending(j => j.Priority).FirstOrDefault() : null) == null)
                        Monitor.Wait(_jobs);
                }
                bool done = job.Kind == JobKind.List ? DownloadList() : job.Kind == JobKind.Download ? Download(job) : Remove(job.Id);
                lock (_jobs) if (done || job.Cancelled) _jobs.Remove(job);
            }
        }

        private static string BaseUrl {
            get {
                var url = Environment.GetEnvironmentVariable("ZENBETO_PACKAGE_SERVER");
                if (string.IsNullOrEmpty(url)) throw new InvalidOperationException("ZENBETO_PACKAGE_SERVER is not set");
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        private bool DownloadList() {
            try {
                var json = Http.GetStringAsync(BaseUrl + "packages.json").GetAwaiter().GetResult();
                var list = JsonSerializer.Deserialize<List<PackageRecord>>(json, Json);
                lock (_jobs) {
                    _server = list;
                    Save("serverpackages.json", list);
                }
                Engine.Fire(Listener, 0);
            } catch (Exception e) {
                Utils.Log.Error("Package list download failed: " + e.Message);
                Engine.Fire(Listener, 1);
            }
            return true;
        }

        /// <summary>Downloads the package; false when paused (the job stays queued).</summary>
        private bool Download(Job job) {
            PackageRecord rec;
            lock (_jobs) rec = _server.First(p => p.Id == job.Id);
            var temp = DataPath(job.Id) + ".part";
            try {
                Report(job.Id, PackageAction.PackageActionDownloading, 0);
                using (var resp = Http.GetAsync(BaseUrl + "packages/" + Uri.EscapeDataString(job.Id), HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult()) {
                    resp.EnsureSuccessStatusCode();
                    double total = resp.Content.Headers.ContentLength ?? (long)rec.Size;
                    using (var input = resp.Content.ReadAsStream())
                    using (var output = File.Create(temp)) {
                        var buffer = new byte[65536];
                        long read = 0;
                        int n, last = 0;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0) {
                            if (job.Cancelled || job.Priority < 0) return false;
                            output.Write(buffer, 0, n);
                            read += n;
                            int pct = total > 0 ? (int)Math.Min(100, read * 100 / total) : 0;
                            if (pct > last) Report(job.Id, PackageAction.PackageActionDownloading, last = pct);
                        }
                    }
                }
                Report(job.Id, PackageAction.PackageActionCopying, 100);
                File.Move(temp, DataPath(job.Id), true);
                lock (_jobs) {
                    _local.RemoveAll(p => p.Id == job.Id);
                    _local.Add(rec);
                    Save("localpackages.json", _local);
                    _status[job.Id] = new NObj("PackageStatus").Set("CurrentAction", (int)PackageAction.PackageActionReady).Set("Progress", 100f);
                }
                Engine.Fire(Listener, 4, job.Id, rec.Version);
            } catch (Exception e) {
                Utils.Log.Error("Package " + job.Id + " download failed: " + e.Message);
                lock (_jobs) _status.Remove(job.Id);
                Engine.Fire(Listener, 5, job.Id, rec.Version, (int)(e is HttpRequestException ? PackageErrorType.PackageErrorTypeConnection : PackageErrorType.PackageErrorTypeSystem));
            } finally {
                if (File.Exists(temp)) File.Delete(temp);
            }
            return true;
        }

        private bool Remove(string id) {
            var version = VersionOf(id);
            Report(id, PackageAction.PackageActionRemoving, 0);
            try {
                File.Delete(DataPath(id));
                lock (_jobs) {
                    _local.RemoveAll(p => p.Id == id);
                    Save("localpackages.json", _local);
                    _status.Remove(id);
                }
                Engine.Fire(Listener, 4, id, version);
            } catch (Exception e) {
                Utils.Log.Error("Package " + id + " removal failed: " + e.Message);
                Engine.Fire(Listener, 5, id, version, (int)PackageErrorType.PackageErrorTypeSystem);
            }
            return true;
        }
    }
}
