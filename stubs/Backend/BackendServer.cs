// Stand-in for the app's outside servers, as one small ASP.NET Core app on Kestrel bound to
// http://127.0.0.1:{port}. Paths (both "prod" and "dev" prefixes answer alike, state is shared):
//   POST /{env}/weed-recognition, weed-information, weed-images, recognition-feedback,
//        conditions-of-use-acceptance, device-endpoint, device-endpoint-insert
//        JSON bodies as the app's DTOs serialize with Newtonsoft defaults; HTTP Basic with one of the
//        user/password pairs of the environment's settings (else 401). GET on recognition-feedback,
//        conditions-of-use-acceptance and weed-recognition lists what was recorded.
//   POST /{env}/translations  form api_token, id (the settings' LokaliseCo key and project), langs=['de_DE'],
//        optional keys=['K1','K2'] -> {"code":"200","strings":{"de_DE":[{"key":"K1","translation":"..."}]}}
//        (unknown language: empty list)
//   POST /sns/  Amazon SNS query protocol (see SnsService.cs)
//   GET  /maps/packages.json -> [{"id":"DE-BY","names":{"en":["Europe/Germany/Bavaria"],"de":["Europa/Deutschland/Bayern"]},
//        "version":1,"size":2600000,"bounds":[west,south,east,north],"url":"http://127.0.0.1:{port}/maps/packages/DE-BY"}, ...]
//   GET  /maps/packages/{id} -> application/octet-stream of exactly "size" bytes: the ASCII header
//        "MAPPACKAGE {id} {version}\n" followed by bytes derived from the id, sent in 20 parts
//        over about two seconds (Content-Length set), so a download's progress can be seen.
// The credentials it checks are the placeholders of the app's own settings file
// (003's BackendConfiguration.json: "Production" for prod, "Development" for dev). That file and
// the data files (weeds.json, translations.json, maps.json) are read from the BackendData folder
// copied beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Backend
{
    /// <summary>
    /// Starts a Kestrel-only ASP.NET Core app that sends every request to State.HandleAsync, waits
    /// for it to start, and returns a Handle whose first Dispose stops and disposes it; any later
    /// Dispose does nothing. State loads the data and settings files once, when the server starts.
    /// It then routes each request by the first segment of its path: "sns" goes to SnsService,
    /// "maps" to the package list and downloads, and "prod" or "dev" to the settings of that
    /// environment. Recorded posts and device endpoints live only in memory, under one lock, so
    /// they are lost when the server stops. An exception thrown before the response has started
    /// becomes a JSON message with status 400 for JSON or format errors and 500 for any other
    /// error.
    /// </summary>
    public static class BackendServer
    {
        /// <summary>Starts the backend on http://127.0.0.1:{port}; disposing the handle stops it.</summary>
        public static IDisposable Start(int port)
        {
            var dataDirectory = Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "BackendData");
            var state = new State(dataDirectory, $"http://127.0.0.1:{port}");

            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(o =>
            {
                o.Listen(IPAddress.Loopback, port);
                o.Limits.MaxRequestBodySize = 200_000_000;
            });
            var app = builder.Build();
            app.Run(state.HandleAsync);
            app.StartAsync().GetAwaiter().GetResult();
            return new Handle(app);
        }

        sealed class Handle : IDisposable
        {
            WebApplication _app;
            public Handle(WebApplication app) => _app = app;

            public void Dispose()
            {
                var app = _app;
                _app = null;
                if (app == null) return;
                app.StopAsync().GetAwaiter().GetResult();
                app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }

        sealed class State
        {
            readonly string _baseUrl;
            readonly WeedCatalogue _catalogue;
            readonly JObject _translations;
            readonly JArray _maps;
            readonly Dictionary<string, JObject> _settings;
            readonly SnsService _sns;
            readonly object _lock = new object();
            readonly Dictionary<string, List<JObject>> _records = new Dictionary<string, List<JObject>>();
            readonly Dictionary<string, JObject> _deviceEndpoints = new Dictionary<string, JObject>();
            static readonly string[] Recorded = { "weed-recognition", "recognition-feedback", "conditions-of-use-acceptance" };

            public State(string dataDirectory, string baseUrl)
            {
                _baseUrl = baseUrl;
                _catalogue = new WeedCatalogue(Path.Combine(dataDirectory, "weeds.json"));
                _translations = JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "translations.json")));
                _maps = JArray.Parse(File.ReadAllText(Path.Combine(dataDirectory, "maps.json")));
                foreach (JObject map in _maps) map["url"] = baseUrl + "/maps/packages/" + (string)map["id"];
                var settings = JObject.Parse(File.ReadAllText(Path.Combine(dataDirectory, "BackendConfiguration.json")));
                _settings = new Dictionary<string, JObject> { ["prod"] = (JObject)settings["Production"], ["dev"] = (JObject)settings["Development"] };
                _sns = new SnsService(_settings.Values);
            }

            public async Task HandleAsync(HttpContext context)
            {
                try
                {
                    await DispatchAsync(context);
                }
                catch (Exception e) when (!context.Response.HasStarted)
                {
                    context.Response.Clear();
                    await Json(context, e is JsonException || e is FormatException ? 400 : 500, new JObject { ["message"] = e.Message });
                }
            }

            async Task DispatchAsync(HttpContext context)
            {
                var request = context.Request;
                var parts = request.Path.Value.Trim('/').Split('/');
                bool post = HttpMethods.IsPost(request.Method), get = HttpMethods.IsGet(request.Method);

                if (parts[0] == "sns" && post)
                {
                    var form = await request.ReadFormAsync();
                    _sns.Handle(context, form, request.Headers.Authorization);
                    await context.Response.WriteAsync((string)context.Items["body"]);
                    return;
                }
                if (parts[0] == "maps" && get && parts.Length >= 2)
                {
                    await Maps(context, parts);
                    return;
                }
                if (_settings.TryGetValue(parts[0], out var settings) && parts.Length == 2)
                {
                    if (parts[1] == "translations" && post)
                    {
                        await Translations(context, settings);
                        return;
                    }
                    if (!Authorized(request, settings))
                    {
                        context.Response.Headers.WWWAuthenticate = "Basic realm=\"backend\"";
                        await Json(context, 401, new JObject { ["message"] = "Unauthorized" });
                        return;
                    }
                    if (get && Recorded.Contains(parts[1]))
                    {
                        JArray list;
                        lock (_lock) list = new JArray(_records.GetValueOrDefault(parts[1], new List<JObject>()).Select(r => r.DeepClone()));
                        await Json(context, 200, list);
                        return;
                    }
                    if (post)
                    {
                        var body = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
                        var answer = Service(parts[1], body);
                        if (answer != null)
                        {
                            await Json(context, answer.Value.status, answer.Value.json);
                            return;
                        }
                    }
                }
                await Json(context, 404, new JObject { ["message"] = "Not found: " + request.Path });
            }

            /// <summary>True for HTTP Basic with a pair of the settings' *BasicAuthUser / *BasicAuthPassword.</summary>
            static bool Authorized(HttpRequest request, JObject settings)
            {
                string header = request.Headers.Authorization;
                if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
                try
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                    return settings.Properties().Where(p => p.Name.EndsWith("BasicAuthUser"))
                        .Any(p => pair == p.Value + ":" + settings[p.Name.Substring(0, p.Name.Length - 4) + "Password"]);
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            (int status, JToken json)? Service(string name, JObject body)
            {
                switch (name)
                {
                    case "weed-recognition": return (200, Recognize(body));
                    case "weed-information":
                    {
                        var lang = _catalogue.Language((string)body["CountryCode"]);
                        var weeds = Selected(body).Select(w => _catalogue.Information(w, lang, _baseUrl, true));
                        return (200, new JObject { ["Weeds"] = new JArray(weeds) });
                    }
                    case "weed-images":
                    {
                        var sizes = body["ExpectedSizes"]?.ToObject<int[]>()?.Where(s => s != 0).ToArray();
                        if (sizes == null || sizes.Length == 0) sizes = new[] { WeedCatalogue.Thumbnail, WeedCatalogue.HiRes };
                        var images = Selected(body).SelectMany(w => sizes.Where(s => w.Images.ContainsKey(s))
                            .Select(s => _catalogue.WeedImage(w, s)));
                        return (200, new JObject { ["Images"] = new JArray(images) });
                    }
                    case "recognition-feedback":
                        if (body["ImageId"] == null) return (400, new JObject { ["message"] = "ImageId is required." });
                        Record(name, body);
                        return (200, new JObject());
                    case "conditions-of-use-acceptance":
                        if (string.IsNullOrEmpty((string)body["UserId"]) || string.IsNullOrEmpty((string)body["HashCode"]))
                        {
                            return (400, new JObject { ["message"] = "UserId and HashCode are required." });
                        }
                        Record(name, body);
                        return (200, body);
                    case "device-endpoint":
                        lock (_lock)
                        {
                            var key = (string)body["DeviceId"] ?? (string)body["Token"] ?? "";
                            var found = _deviceEndpoints.GetValueOrDefault(key)
                                ?? _deviceEndpoints.Values.FirstOrDefault(d => (string)d["Token"] == key && key != "");
                            return (200, found ?? new JObject
                            {
                                ["_id"] = Guid.Empty, ["DeviceId"] = (string)body["DeviceId"], ["Endpoint"] = null,
                                ["Token"] = (string)body["Token"], ["EndpointSubscriptions"] = new JArray()
                            });
                        }
                    case "device-endpoint-insert":
                        lock (_lock)
                        {
                            var key = (string)body["DeviceId"];
                            if (string.IsNullOrEmpty(key)) return (400, new JObject { ["message"] = "DeviceId is required." });
                            var old = _deviceEndpoints.GetValueOrDefault(key);
                            if (body["_id"] == null || (Guid)body["_id"] == Guid.Empty)
                            {
                                body["_id"] = old?["_id"] ?? Guid.NewGuid();
                            }
                            if (!(body["EndpointSubscriptions"] is JArray subscriptions)) body["EndpointSubscriptions"] = subscriptions = new JArray();
                            foreach (JObject s in subscriptions)
                            {
                                if (s["_id"] == null || (Guid)s["_id"] == Guid.Empty) s["_id"] = Guid.NewGuid();
                            }
                            _deviceEndpoints[key] = body;
                            return (200, body);
                        }
                }
                return null;
            }

            IEnumerable<WeedCatalogue.Weed> Selected(JObject body)
            {
                var ids = body["WeedIds"]?.Type == JTokenType.Array ? body["WeedIds"].ToObject<Guid[]>() : null;
                return ids == null ? _catalogue.Weeds : ids.Select(id => _catalogue.Weeds.FirstOrDefault(w => w.Id == id)).Where(w => w != null);
            }

            JObject Recognize(JObject body)
            {
                byte[] image = null;
                int status;
                string description;
                List<(WeedCatalogue.Weed weed, double p)> results;
                try
                {
                    image = body["Image"]?.Type == JTokenType.String ? Convert.FromBase64String((string)body["Image"]) : null;
                    (status, description, results) = _catalogue.Recognize(image);
                }
                catch (FormatException)
                {
                    (status, description, results) = (WeedCatalogue.NotAnImage, "The image is not valid base64.", new List<(WeedCatalogue.Weed, double)>());
                }
                var response = new JObject
                {
                    ["Results"] = new JArray(results.Select(r => new JObject
                    {
                        ["Probability"] = r.p, ["WeedId"] = r.weed.Id, ["EppoCode"] = r.weed.EppoCode
                    })),
                    ["StatusCode"] = status,
                    ["StatusDescription"] = description
                };
                var record = (JObject)body.DeepClone();
                record["Image"] = image?.Length ?? 0;
                record["Response"] = response.DeepClone();
                Record("weed-recognition", record);
                return response;
            }

            void Record(string name, JObject body)
            {
                lock (_lock)
                {
                    if (!_records.TryGetValue(name, out var list)) _records[name] = list = new List<JObject>();
                    body["ReceivedAtUtc"] = DateTime.UtcNow;
                    list.Add(body);
                }
            }

            async Task Translations(HttpContext context, JObject settings)
            {
                var form = await context.Request.ReadFormAsync();
                if (form["api_token"] != (string)settings["LokaliseCoApiKey"])
                {
                    await Json(context, 401, new JObject { ["code"] = "401", ["message"] = "Invalid `api_token` parameter" });
                    return;
                }
                if (form["id"] != (string)settings["LokaliseCoProjectId"])
                {
                    await Json(context, 403, new JObject { ["code"] = "403", ["message"] = "No access to this project" });
                    return;
                }
                var keys = ParseList(form["keys"]);
                var strings = new JObject();
                foreach (var lang in ParseList(form["langs"]))
                {
                    var texts = (_translations[lang] ?? _translations[lang.Split('_', '-')[0]]) as JObject;
                    var entries = texts?.Properties()
                        .Where(p => keys.Count == 0 || keys.Contains(p.Name))
                        .Select(p => new JObject { ["key"] = p.Name, ["translation"] = p.Value });
                    strings[lang] = new JArray(entries ?? Enumerable.Empty<JObject>());
                }
                await Json(context, 200, new JObject { ["code"] = "200", ["strings"] = strings });
            }

            /// <summary>Reads "['a','b']" (or a JSON array) into a list.</summary>
            static List<string> ParseList(string value)
            {
                if (string.IsNullOrWhiteSpace(value)) return new List<string>();
                return value.Trim().TrimStart('[').TrimEnd(']').Split(',')
                    .Select(s => s.Trim().Trim('\'', '"').Trim()).Where(s => s.Length > 0).ToList();
            }

            async Task Maps(HttpContext context, string[] parts)
            {
                if (parts.Length == 2 && parts[1] == "packages.json")
                {
                    await Json(context, 200, _maps);
                    return;
                }
                var map = parts.Length == 3 && parts[1] == "packages"
                    ? _maps.OfType<JObject>().FirstOrDefault(m => (string)m["id"] == parts[2]) : null;
                if (map == null)
                {
                    await Json(context, 404, new JObject { ["message"] = "No such map package" });
                    return;
                }
                var blob = new byte[(int)map["size"]];
                new Random(BitConverter.ToInt32(MD5.HashData(Encoding.UTF8.GetBytes((string)map["id"])), 0)).NextBytes(blob);
                var header = Encoding.ASCII.GetBytes($"MAPPACKAGE {map["id"]} {map["version"]}\n");
                Array.Copy(header, blob, Math.Min(header.Length, blob.Length));
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength = blob.Length;
                try
                {
                    for (int sent = 0, part = (blob.Length + 19) / 20; sent < blob.Length; sent += part)
                    {
                        await context.Response.Body.WriteAsync(blob, sent, Math.Min(part, blob.Length - sent), context.RequestAborted);
                        await context.Response.Body.FlushAsync(context.RequestAborted);
                        await Task.Delay(100, context.RequestAborted);
                    }
                }
                catch (OperationCanceledException)
                {
                    // The client stopped the download (a pause).
                }
            }

            static Task Json(HttpContext context, int status, JToken json)
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                return context.Response.WriteAsync(json.ToString(Formatting.None));
            }
        }
    }
}
