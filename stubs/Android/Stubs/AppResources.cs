// Stand-in for Android's resource system (part of the Android stand-in): maps the app's generated Resource ids to
// names and reads layouts and values from its resource files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace Stubs.Android
{
    /// <summary>
    /// Ids come from the app's generated class named Resource (nested Layout, Id, Color, Dimension, Drawable,
    /// String). Files are read from DeviceSettings.ResourcesDirectory (default "Resources" beside the program),
    /// or else from resources embedded in the app's assembly whose names end in "layout.NAME.xml" / "values.FILE.xml".
    /// </summary>
    public static class AppResources
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object Lock = new object();
        private static Dictionary<int, (string Kind, string Name)> _byId;
        private static Dictionary<(string, string), int> _byName;
        private static Assembly _appAssembly;
        private static Dictionary<(string, string), string> _values;

        private static readonly Dictionary<string, Type> ViewTags = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["android.support.v7.widget.Toolbar"] = typeof(global::Android.Support.V7.Widget.Toolbar),
            ["com.fortysevendeg.swipelistview.SwipeListView"] = typeof(global::FortySevenDeg.SwipeListView.SwipeListView),
        };

        public static string NameOf(int id) => Lookup(id)?.Name;

        public static int IdOf(string kind, string name)
        {
            Load();
            // Names match ignoring case, unlike Android's getIdentifier, which is case-sensitive.
            return _byName.TryGetValue((kind.ToLowerInvariant(), name.ToLowerInvariant()), out var id) ? id : 0;
        }

        public static View Inflate(int layoutId, Context context, ViewGroup root = null, bool attachToRoot = false)
        {
            var entry = Lookup(layoutId);
            if (entry == null || entry.Value.Kind != "layout")
                throw new Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x") + " is not a layout");
            var text = ReadFile("layout", entry.Value.Name + ".xml")
                       ?? throw new Resources.NotFoundException("Layout file " + entry.Value.Name + ".xml not found");
            var view = Create(XDocument.Parse(text).Root, context);
            if (root != null && attachToRoot)
                root.AddView(view);
            // The inflated view is returned even when it was attached to root, whereas Android's
            // LayoutInflater returns root in that case.
            return view;
        }

        public static float GetDimension(int id)
        {
            var value = Value("dimen", id);
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var amount = float.Parse(number, CultureInfo.InvariantCulture);
            var unit = value.Substring(number.Length).Trim().ToLowerInvariant();
            // Every unit other than px is multiplied by Density, so with Density 2 both "16dp" and
            // "16sp" give 32. Android scales sp by the font scale, and pt, in and mm by the
            // screen's dpi.
            return unit == "px" ? amount : amount * DeviceSettings.Density;
        }

        public static global::Android.Graphics.Color GetColor(int id) => ParseColor(Value("color", id));

        /// <summary>Bytes of a drawable's file (e.g. drawable/icon.png), or null.</summary>
        public static byte[] ReadDrawable(string name)
        {
            // Only the plain drawable folder is searched, trying these extensions in this order.
            // Density-qualified folders such as drawable-hdpi, which Android chooses from, are not
            // read.
            foreach (var ext in new[] { ".png", ".jpg", ".jpeg", ".webp", ".bmp" })
            {
                var bytes = ReadBytes("drawable", name + ext);
                if (bytes != null)
                    return bytes;
            }

            return null;
        }

        private static string Value(string kind, int id)
        {
            var entry = Lookup(id);
            if (entry == null || entry.Value.Kind != kind)
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a " + kind);
            return ResolveValue(kind, entry.Value.Name)
                   ?? throw new Resources.NotFoundException(kind + "/" + entry.Value.Name + " has no value");
        }

        private static string ResolveValue(string kind, string name)
        {
            LoadValues();
            if (!_values.TryGetValue((kind, name.ToLowerInvariant()), out var value))
                return null;
            if (value.StartsWith("@") && value.Contains("/"))
            {
                var parts = value.Substring(1).Split('/');
                return ResolveValue(parts[0], parts[1]);
            }

            return value;
        }

        private static global::Android.Graphics.Color ParseColor(string text)
        {
            var hex = text.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6)
                value |= 0xFF000000;
            return new global::Android.Graphics.Color((int)value);
        }

        private static (string Kind, string Name)? Lookup(int id)
        {
            Load();
            if (!_byId.ContainsKey(id))
                Load(true);
            return _byId.TryGetValue(id, out var entry) ? entry : ((string, string)?)null;
        }

        private static void Load(bool again = false)
        {
            lock (Lock)
            {
                if (_byId != null && !again)
                    return;
                _byId = new Dictionary<int, (string, string)>();
                _byName = new Dictionary<(string, string), int>();
                var kinds = new Dictionary<string, string>
                {
                    ["Layout"] = "layout", ["Id"] = "id", ["Color"] = "color", ["Dimension"] = "dimen",
                    ["Drawable"] = "drawable", ["String"] = "string", ["Style"] = "style", ["Attribute"] = "attr"
                };
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != typeof(AppResources).Assembly))
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }

                    foreach (var resource in types.Where(t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes().Any(n => n.Name == "Layout")))
                    {
                        _appAssembly = resource.Assembly;
                        foreach (var nested in resource.GetNestedTypes())
                        {
                            if (!kinds.TryGetValue(nested.Name, out var kind))
                                continue;
                            foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            {
                                var id = (int)field.GetValue(null);
                                _byId[id] = (kind, field.Name);
                                _byName[(kind, field.Name.ToLowerInvariant())] = id;
                            }
                        }
                    }
                }
            }
        }

        private static void LoadValues()
        {
            lock (Lock)
            {
                if (_values != null)
                    return;
                _values = new Dictionary<(string, string), string>();
                foreach (var text in ReadAll("values"))
                {
                    foreach (var element in XDocument.Parse(text).Root.Elements())
                    {
                        var name = (string)element.Attribute("name");
                        if (name != null)
                            _values[(element.Name.LocalName, name.ToLowerInvariant())] = element.Value.Trim();
                    }
                }
            }
        }

        private static string Directory => DeviceSettings.ResourcesDirectory ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        private static string ReadFile(string folder, string fileName)
        {
            var bytes = ReadBytes(folder, fileName);
            return bytes == null ? null : new StreamReader(new MemoryStream(bytes)).ReadToEnd();
        }

        private static byte[] ReadBytes(string folder, string fileName)
        {
            var dir = Path.Combine(Directory, folder);
            if (System.IO.Directory.Exists(dir))
            {
                var file = System.IO.Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f), fileName, StringComparison.OrdinalIgnoreCase));
                if (file != null)
                    return File.ReadAllBytes(file);
            }

            Load();
            var suffix = (folder + "." + fileName).ToLowerInvariant();
            var suffix2 = (folder + "/" + fileName).ToLowerInvariant();
            var resource = _appAssembly?.GetManifestResourceNames().FirstOrDefault(n => n.ToLowerInvariant().Replace('\\', '/').EndsWith(suffix)
                                                                                    || n.ToLowerInvariant().Replace('\\', '/').EndsWith(suffix2));
            if (resource == null)
                return null;
            using (var stream = _appAssembly.GetManifestResourceStream(resource))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static IEnumerable<string> ReadAll(string folder)
        {
            var dir = Path.Combine(Directory, folder);
            if (System.IO.Directory.Exists(dir))
            {
                foreach (var file in System.IO.Directory.GetFiles(dir, "*.xml"))
                    yield return File.ReadAllText(file);
                yield break;
            }

            Load();
            if (_appAssembly == null)
                yield break;
            foreach (var name in _appAssembly.GetManifestResourceNames())
            {
                var lower = name.ToLowerInvariant().Replace('\\', '/');
                if ((lower.Contains("." + folder + ".") || lower.Contains(folder + "/")) && lower.EndsWith(".xml"))
                {
                    using (var reader = new StreamReader(_appAssembly.GetManifestResourceStream(name)))
                        yield return reader.ReadToEnd();
                }
            }
        }

        private static View Create(XElement element, Context context)
        {
            var tag = element.Name.LocalName;
            if (!ViewTags.TryGetValue(tag, out var type))
            {
                // A tag is matched only by its last segment, against stub views in Android.Widget
                // or Android.Views, so a class not in ViewTags is not found. Android loads the
                // named class itself and reports a missing one with InflateException rather than
                // InvalidOperationException.
                var simple = tag.Substring(tag.LastIndexOf('.') + 1);
                type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && t.Name == simple
                                                                            && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views"))
                       ?? throw new InvalidOperationException("Cannot inflate <" + tag + ">");
            }

            var view = (View)Activator.CreateInstance(type, context);
            string Attr(string name) => (string)element.Attribute(XName.Get(name, AndroidNs));

            // Only id, visibility, background, text and src are read from the element. Every other
            // attribute, including layout sizes and margins, is ignored, whereas Android's
            // LayoutInflater passes all of them to the view.
            var id = Attr("id");
            if (id != null)
                view.Id = IdOf("id", id.Substring(id.IndexOf('/') + 1));
            if (Attr("visibility") is string visibility)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            // Only a color literal or a @color/ reference is taken as the background. Any other
            // value, such as a @drawable/ reference, goes to ParseColor as it stands, although
            // Android accepts drawables here.
            if (Attr("background") is string background)
                view.SetBackgroundColor(background.StartsWith("@color/") ? ParseColor(ResolveValue("color", background.Substring(7))) : ParseColor(background));
            if (view is TextView textView && Attr("text") is string text)
                textView.Text = text.StartsWith("@string/") ? ResolveValue("string", text.Substring(8)) : text;
            if (view is ImageView imageView && Attr("src") is string src && src.StartsWith("@drawable/"))
                imageView.SetImageResource(IdOf("drawable", src.Substring(10)));

            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                    group.AddView(Create(child, context));
            }

            return view;
        }
    }
}
