// Phone host: shows a Xamarin.Forms page as text, the way a person would read the screen, and
// performs the user's touches (tap, typing, toggling, tapping or swiping a list row) on the numbered views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Stubs.Android;
using FortySevenDeg.SwipeListView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Stubs.Phone
{
    public static class PageText
    {
        // Template content made for rows of ItemsSource views without cells (CarouselView, CollectionView).
        private static readonly ConditionalWeakTable<object, Dictionary<object, View>> RowViews = new();

        /// <summary>The page the user sees: the top modal page, else the main page, down to the current child page.</summary>
        public static Page ShownPage(Application app)
        {
            var main = app?.MainPage;
            if (main == null)
            {
                return null;
            }

            var modals = main.Navigation.ModalStack;
            return Leaf(modals.Count > 0 ? modals[modals.Count - 1] : main);
        }

        private static Page Leaf(Page page) => page switch
        {
            NavigationPage n when n.CurrentPage != null => Leaf(n.CurrentPage),
            FlyoutPage f => Leaf(f.IsPresented ? f.Flyout : f.Detail),
            MultiPage<Page> m when m.CurrentPage != null => Leaf(m.CurrentPage),
            _ => page,
        };

        /// <summary>Renders the page; each view that takes input is numbered from 1 and passed to register.</summary>
        public static string Render(Page page, Action<int, object> register = null)
        {
            var w = new Writer { Register = register };
            w.Line(0, $"== {page.Title} ==");
            NativeOf(page, true);
            var toolbar = new List<ToolbarItem>();
            for (Element e = page; e is Page p; e = e.Parent)
            {
                toolbar.AddRange(p.ToolbarItems);
            }

            foreach (var item in toolbar)
            {
                w.Line(0, $"{w.Number(item)}Toolbar \"{item.Text}\"{(item.IsEnabled ? "" : " (disabled)")}");
            }

            if (page is ContentPage cp && cp.Content != null)
            {
                View(w, cp.Content, 0);
            }

            return w.Text.ToString();
        }

        /// <summary>The dialogs open on the phone, oldest first.</summary>
        public static string RenderDialogs()
        {
            var sb = new StringBuilder();
            foreach (var d in DialogManager.Open)
            {
                sb.Append($"-- Dialog: {d.Title} --\n");
                if (!string.IsNullOrEmpty(d.Message))
                {
                    sb.Append(d.Message).Append('\n');
                }

                for (int i = 0; i < (d.Items?.Count ?? 0); i++)
                {
                    sb.Append($"  ({i}) {d.Items[i]}{(i == d.CheckedItem ? " *" : "")}\n");
                }

                if (d.ButtonTexts?.Count > 0)
                {
                    sb.Append("Buttons: ").Append(string.Join(" | ", d.ButtonTexts)).Append('\n');
                }
            }

            return sb.ToString();
        }

        private sealed class Writer
        {
            public readonly StringBuilder Text = new();
            public Action<int, object> Register;
            private int _count;

            public void Line(int depth, string text) => Text.Append(new string(' ', depth * 2)).Append(text).Append('\n');

            public string Number(object e)
            {
                Register?.Invoke(++_count, e);
                return $"[{_count}] ";
            }
        }

        private static void View(Writer w, View view, int depth)
        {
            if (view == null || !view.IsVisible)
            {
                return;
            }

            string desc = Describe(view);
            string native = NativeOf(view, desc == null);
            string name = view.GetType().Name;
            int tick = name.IndexOf('`');
            name = tick > 0 ? name.Substring(0, tick) : name;
            string head = IsTappable(view) || view is InputView || view is SearchBar || view is Switch || view is CheckBox
                || Rows(view) != null || view is Picker ? w.Number(view) : "";
            var children = Children(view);

            if (desc == null && head == "" && native == "")
            {
                // A plain layout: only its children show.
                foreach (var c in children)
                {
                    View(w, c, depth);
                }

                return;
            }

            w.Line(depth, $"{head}{name}{desc}{(view.IsEnabled ? "" : " (disabled)")}{native}");
            foreach (var c in children)
            {
                View(w, c, depth + 1);
            }

            var rows = Rows(view);
            if (NativeList(view) is AViewGroup nativeList)
            {
                NativeRows(w, nativeList, depth + 1);
            }
            else if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    var (item, cell, content, header) = rows[i];
                    w.Line(depth + 1, header ? "group:" : $"row {i - rows.Take(i).Count(r => r.Header)}{(IsCurrent(view, item) ? " *" : "")}:");
                    if (cell is TextCell tc)
                    {
                        w.Line(depth + 2, $"\"{tc.Text}\"{(string.IsNullOrEmpty(tc.Detail) ? "" : $" \"{tc.Detail}\"")}");
                    }
                    else if (content != null)
                    {
                        View(w, content, depth + 2);
                    }
                    else if (cell == null)
                    {
                        w.Line(depth + 2, Plain(item));
                    }
                }
            }
        }

        private static string Describe(View v) => v switch
        {
            Label l => $" \"{(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text)}\"",
            Button b => $" \"{b.Text}\"{Source(b.ImageSource ?? b.GetType().GetProperty("Source")?.GetValue(b) as ImageSource)}",
            SearchBar s => $" \"{s.Text}\" (placeholder \"{s.Placeholder}\")",
            Entry e => $" \"{e.Text}\" (placeholder \"{e.Placeholder}\")",
            Editor e => $" \"{e.Text}\" (placeholder \"{e.Placeholder}\")",
            Switch s => s.IsToggled ? " on" : " off",
            CheckBox c => c.IsChecked ? " on" : " off",
            ActivityIndicator a => a.IsRunning ? " running" : " stopped",
            Picker p => $" \"{p.SelectedItem}\" ({string.Join(", ", (p.ItemsSource?.Cast<object>() ?? p.Items).Select(o => p.ItemDisplayBinding == null ? o : o?.ToString()))})",
            Image i => Source(i.Source),
            ImageButton i => Source(i.Source),
            BoxView or Layout or ScrollView or ContentView => null,
            _ => v.GetType().GetProperty("Source")?.GetValue(v) is ImageSource src ? Source(src) : "",
        };

        private static string Source(ImageSource s) => s switch
        {
            null => "",
            FileImageSource f => " " + f.File,
            UriImageSource u => " " + u.Uri,
            StreamImageSource => " stream",
            _ => " " + s.GetType().Name,
        };

        private static string Plain(object item)
        {
            if (item == null || item is string || item.GetType().IsPrimitive)
            {
                return $"\"{item}\"";
            }

            var parts = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType == typeof(double)))
                .Select(p => (p.Name, Value: p.GetValue(item)))
                .Where(p => p.Value is string s ? s.Length > 0 : p.Value != null)
                .Select(p => $"{p.Name}={p.Value}");
            return "{" + string.Join(", ", parts) + "}";
        }

        private static IEnumerable<View> Children(View v) => v switch
        {
            ContentView c => new[] { c.Content },
            ScrollView s => new[] { s.Content },
            Grid g => g.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn),
            Layout<View> l => l.Children,
            _ => Array.Empty<View>(),
        };

        // Rows of a list-like view: (item, cell, content to show, is a group header); null for other views.
        private static List<(object Item, Cell Cell, View Content, bool Header)> Rows(View v)
        {
            if (v is ListView lv)
            {
                var list = new List<(object, Cell, View, bool)>();
                var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                void Add(ITemplatedItemsList<Cell> l)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        var cell = l[i];
                        list.Add((cell.BindingContext, cell, (cell as ViewCell)?.View, false));
                    }
                }

                if (lv.IsGroupingEnabled)
                {
                    for (int g = 0; g < items.Count; g++)
                    {
                        var group = items.GetGroup(g);
                        list.Add((group.BindingContext, group.HeaderContent, (group.HeaderContent as ViewCell)?.View, true));
                        Add(group);
                    }
                }
                else
                {
                    Add(items);
                }

                return list;
            }

            var type = v.GetType();
            var source = (type.GetProperty("ItemsSource") ?? type.GetProperty("Items"))?.GetValue(v) as IEnumerable;
            if (source == null || v is Picker)
            {
                return null;
            }

            var template = type.GetProperty("ItemTemplate")?.GetValue(v) as DataTemplate;
            var cache = RowViews.GetOrCreateValue(v);
            var rows = new List<(object, Cell, View, bool)>();
            foreach (var item in source)
            {
                View content = null;
                if (template != null && item != null && !cache.TryGetValue(item, out content))
                {
                    var t = template is DataTemplateSelector sel ? sel.SelectTemplate(item, v) : template;
                    content = t.CreateContent() is var made && made is ViewCell vc ? vc.View : made as View;
                    if (content != null)
                    {
                        content.BindingContext = item;
                        content.Parent = v;
                    }

                    cache[item] = content;
                }

                rows.Add((item, null, content, false));
            }

            return rows;
        }

        private static bool IsCurrent(View v, object item)
        {
            if (v is ListView lv)
            {
                return item != null && Equals(lv.SelectedItem, item);
            }

            var type = v.GetType();
            var current = type.GetProperty("CurrentItem")?.GetValue(v) ?? type.GetProperty("SelectedItem")?.GetValue(v);
            if (current == null && type.GetProperty("Position")?.GetValue(v) is int pos)
            {
                current = Rows(v).Select(r => r.Item).ElementAtOrDefault(pos);
            }

            return item != null && Equals(current, item);
        }

        private static ICommand OwnCommand(View v) => v.GetType().GetProperties()
            .Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
            .Select(p => p.GetValue(v) as ICommand).FirstOrDefault(c => c != null);

        private static bool IsTappable(View v) => v is Button || v is ImageButton
            || v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            || (!(v is Layout) && Rows(v) == null && OwnCommand(v) != null);

        /// <summary>What the renderer's native view shows, as " [NativeType "text"]"; creates the renderer.
        /// For containers only shown text counts.</summary>
        private static string NativeOf(VisualElement element, bool textOnly)
        {
            object renderer;
            try
            {
                renderer = FormsPlatform.GetOrCreateRenderer(element);
            }
            catch (Exception e)
            {
                return $" [renderer failed: {OneLine(e)}]";
            }

            if (renderer == null)
            {
                return "";
            }

            var native = renderer.GetType().GetProperty("Control")?.GetValue(renderer)
                ?? renderer.GetType().GetProperty("View")?.GetValue(renderer);
            if (native == null)
            {
                return "";
            }

            // The map engine draws only under a registered licence.
            if (native is Zenbeto.Ui.MapView map && !map.LicenseRegistered)
            {
                return " [map not shown: licence refused]";
            }

            var t = native.GetType();
            var text = t.GetProperty("Text")?.GetValue(native)?.ToString() ?? t.GetProperty("TextFormatted")?.GetValue(native)?.ToString();
            if (textOnly && string.IsNullOrEmpty(text))
            {
                return "";
            }

            var on = t.GetProperty("Checked")?.GetValue(native) as bool?;
            var enabled = t.GetProperty("Enabled")?.GetValue(native) as bool?;
            var image = (native as global::Android.Widget.TextView)?.CompoundDrawables.Any(d => d != null) == true ? " with image" : "";
            return $" [{t.Name}{(text != null ? $" \"{text}\"" : "")}{image}{(on == null ? "" : on.Value ? " on" : " off")}{(enabled == false ? " disabled" : "")}]";
        }

        // The native list a renderer draws for a view (e.g. a swipe list, a gallery's RecyclerView), or null.
        private static AViewGroup NativeList(View v)
        {
            try
            {
                var renderer = FormsPlatform.GetOrCreateRenderer(v);
                var native = renderer?.GetType().GetProperty("Control")?.GetValue(renderer);
                return native is AListView or global::Android.Support.V7.Widget.RecyclerView ? (AViewGroup)native : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // The row views of a native list; a swipe list shows a row's back view (its actions) only while it is swiped open.
        private static void NativeRows(Writer w, AViewGroup list, int depth)
        {
            var swipe = list as SwipeListView;
            for (int i = 0; i < list.ChildCount; i++)
            {
                w.Line(depth, $"row {i}{(swipe?.OpenedItem == i ? " (swiped open)" : "")}:");
                var row = list.GetChildAt(i);
                NativeView(w, row, depth + 1, swipe?.OpenedItem == i ? null : swipe?.BackViewOf(row));
            }
        }

        private static void NativeView(Writer w, AView v, int depth, AView hidden)
        {
            if (v == null || v == hidden || v.Visibility != global::Android.Views.ViewStates.Visible)
            {
                return;
            }

            switch (v)
            {
                case global::Android.Widget.Button b:
                    w.Line(depth, $"{w.Number(b)}Button \"{b.Text}\"");
                    break;
                case global::Android.Widget.TextView t when t.Text.Length > 0:
                    w.Line(depth, $"TextView \"{t.Text}\"");
                    break;
                case global::Android.Widget.ImageView img when img.Drawable != null || img.ImageResource != 0:
                    w.Line(depth, (img.HasOnClickListeners ? w.Number(img) : "") + "ImageView " + (img.ImageResource != 0 ? AppResources.NameOf(img.ImageResource)
                        : img.Drawable is global::Android.Graphics.Drawables.BitmapDrawable bd ? $"bitmap {bd.Bitmap?.Width}x{bd.Bitmap?.Height}" : "drawable"));
                    break;
                case global::Android.Views.ViewGroup g:
                    foreach (var c in g.Children)
                    {
                        NativeView(w, c, depth, hidden);
                    }

                    break;
            }
        }

        /// <summary>Swipes row K of a native swipe list open, showing its actions.</summary>
        public static void Swipe(object target, int k)
        {
            var list = target is View v ? NativeList(v) as SwipeListView : null;
            if (list == null)
            {
                throw new InvalidOperationException("this view has no swipeable rows");
            }

            if (k < 0 || k >= list.ChildCount)
            {
                throw new InvalidOperationException($"the list has {list.ChildCount} rows");
            }

            list.OpenAnimate(k);
        }

        /// <summary>An exception as one line: its innermost type and message.</summary>
        public static string OneLine(Exception e)
        {
            while (e is TargetInvocationException or AggregateException && e.InnerException != null)
            {
                e = e.InnerException;
            }

            return $"{e.GetType().Name}: {e.Message}".Replace('\n', ' ').Replace("\r", "");
        }

        /// <summary>Taps a numbered view or toolbar item, as a finger would.</summary>
        public static void Tap(object target)
        {
            switch (target)
            {
                case ToolbarItem t:
                    ((IMenuItemController)t).Activate();
                    return;
                case VisualElement { IsEnabled: false }:
                    throw new InvalidOperationException("the view is disabled");
                case Button b:
                    b.SendPressed();
                    b.SendReleased();
                    b.SendClicked();
                    return;
                case ImageButton ib:
                    ib.SendPressed();
                    ib.SendReleased();
                    ib.SendClicked();
                    return;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        g.SendTapped(v);
                    }

                    return;
                case View v when Platform.GetRenderer(v) is { } r && r.GetType().GetProperty("Control")?.GetValue(r)
                    is global::Android.Widget.TextView { MovementMethod: global::Android.Text.Method.LinkMovementMethod } link:
                    // A link in the text: the renderer's native view hands the tap to its ClickableSpan.
                    link.PerformClick();
                    return;
                case View v when OwnCommand(v) is ICommand c:
                    c.Execute(v.GetType().GetProperty("CommandParameter")?.GetValue(v));
                    return;
                case AView native when native.PerformClick():
                    return;
            }

            throw new InvalidOperationException("this view takes no tap");
        }

        /// <summary>Types text into an Entry, Editor or SearchBar and presses the keyboard's done/search key.</summary>
        public static void SetText(object target, string text)
        {
            switch (target)
            {
                case Entry e:
                    e.Text = text;
                    e.SendCompleted();
                    break;
                case Editor e:
                    e.Text = text;
                    e.SendCompleted();
                    break;
                case SearchBar s:
                    s.Text = text;
                    s.OnSearchButtonPressed();
                    break;
                default:
                    throw new InvalidOperationException("this view takes no text");
            }
        }

        public static void Toggle(object target)
        {
            switch (target)
            {
                case Switch s:
                    s.IsToggled = !s.IsToggled;
                    break;
                case CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    break;
                default:
                    throw new InvalidOperationException("this view is no switch");
            }
        }

        /// <summary>Taps row K (0-based, group headers not counted) of a list, or picks item K of a picker.</summary>
        public static void TapItem(object target, int k)
        {
            if (target is Picker p)
            {
                p.SelectedIndex = k;
                return;
            }

            var view = target as View;
            var rows = view == null ? null : Rows(view);
            if (rows == null)
            {
                throw new InvalidOperationException("this view has no rows");
            }

            var items = rows.Where(r => !r.Header).ToList();
            if (k < 0 || k >= items.Count)
            {
                throw new InvalidOperationException($"the list has {items.Count} rows");
            }

            var row = items[k];
            if (NativeList(view) is AListView nativeList)
            {
                nativeList.PerformItemClick(nativeList.GetChildAt(k), k, k);
                return;
            }

            if (view is ListView lv)
            {
                int group = rows.Take(rows.IndexOf(row)).Count(r => r.Header) - 1;
                int inGroup = rows.Take(rows.IndexOf(row)).Reverse().TakeWhile(r => !r.Header).Count();
                lv.NotifyRowTapped(Math.Max(group, 0), inGroup, row.Cell);
                return;
            }

            var type = view.GetType();
            if (type.GetProperty("Position") is { CanWrite: true } pos && pos.PropertyType == typeof(int))
            {
                pos.SetValue(view, k);
            }

            if (type.GetProperty("SelectedItem") is { CanWrite: true } sel
                && !Equals(type.GetProperty("SelectionMode")?.GetValue(view), SelectionMode.None))
            {
                sel.SetValue(view, row.Item);
            }

            type.GetMethod("NotifyItemSelected", new[] { typeof(object) })?.Invoke(view, new[] { row.Item });
        }
    }
}
