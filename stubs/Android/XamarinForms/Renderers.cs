// Stand-in for Xamarin.Forms.Platform.Android: the renderer bases and the Label, Button, Page and ScrollView renderers.
// A renderer is an Android ViewGroup holding its native Control; it follows its element's properties and bounds.
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AContext = Android.Content.Context;
using ATextView = Android.Widget.TextView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AViewStates = Android.Views.ViewStates;
using DeviceSettings = Stubs.Android.DeviceSettings;

[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(Page), typeof(PageRenderer))]
[assembly: ExportRenderer(typeof(ScrollView), typeof(ScrollViewRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void SetElement(VisualElement element);

        SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint);
    }

    public static class Platform
    {
        public static readonly BindableProperty RendererProperty =
            BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement element, IVisualElementRenderer renderer) => element.SetValue(RendererProperty, renderer);

        /// <summary>Size a native view asks for, in pixels (text measured with the paint's estimate).</summary>
        internal static SizeRequest Measure(AView view, int widthConstraint, int heightConstraint)
        {
            double width, height;
            if (view is ATextView text)
            {
                var line = text.Paint.MeasureText(text.Text);
                // Xamarin.Forms measures the native view with Android's own Measure, while this
                // stub estimates text height: a 300-pixel line under a 200-pixel constraint gives
                // Ceiling(1.5) = 2 lines, capped by MaxLines, each 1.2 times the text size high.
                var lines = Math.Max(1, Math.Min(text.MaxLines, widthConstraint > 0 ? (int)Math.Ceiling(line / widthConstraint) : 1));
                width = Math.Min(line, widthConstraint) + text.PaddingLeft + text.PaddingRight;
                height = lines * text.TextSize * 1.2 + text.PaddingTop + text.PaddingBottom;
                if (view is AButton)
                    height = Math.Max(height, 48 * DeviceSettings.Density);
            }
            else
            {
                // Views that are not text get a box of 40 units a side, cut down to the
                // constraint: at density 2 with a 60-pixel width constraint, the width is min(60,
                // 80) = 60 pixels, which is 30 units.
                width = Math.Min(widthConstraint, 40 * DeviceSettings.Density);
                height = Math.Min(heightConstraint, 40 * DeviceSettings.Density);
            }

            var d = DeviceSettings.Density;
            return new SizeRequest(new Size(width / d, height / d));
        }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : this(Xamarin.Forms.Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChangedHandler;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChangedHandler;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
            {
                UpdateVisibility();
                UpdateBounds();
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(e.OldElement, e.NewElement));
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                UpdateVisibility();
            else if (e.PropertyName == VisualElement.XProperty.PropertyName || e.PropertyName == VisualElement.YProperty.PropertyName
                     || e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
                UpdateBounds();
        }

        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint) =>
            Platform.Measure(this, widthConstraint, heightConstraint);

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChangedHandler;
            base.Dispose(disposing);
        }

        /// <summary>The element's bounds (device-independent units) become the view's, in pixels.</summary>
        protected virtual void UpdateBounds()
        {
            var d = DeviceSettings.Density;
            var b = Element.Bounds;
            if (b.Width < 0 || b.Height < 0)
                return;
            Layout((int)(b.X * d), (int)(b.Y * d), (int)((b.X + b.Width) * d), (int)((b.Y + b.Height) * d));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var child in Children)
                child.Layout(0, 0, right - left, bottom - top);
        }

        private void UpdateVisibility() => Visibility = Element.IsVisible ? AViewStates.Visible : AViewStates.Invisible;

        private void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View
        where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() : this(Xamarin.Forms.Forms.Context)
        {
        }

        public TNativeView Control { get; private set; }

        /// <summary>Puts the native view in this renderer (null removes the current one).</summary>
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control == null)
                return;
            if (control.Parent is AViewGroup parent)
                parent.RemoveView(control);
            AddView(control);
            if (Element != null)
                control.Enabled = Element.IsEnabled;
            control.Layout(0, 0, Width, Height);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName && Control != null)
                Control.Enabled = Element.IsEnabled;
        }

        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint) =>
            Control == null ? new SizeRequest() : Platform.Measure(Control, widthConstraint, heightConstraint);

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null)
            {
                RemoveView(Control);
                Control.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>A TextView showing the label's text, color, size and line limit.</summary>
    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
        public LabelRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new ATextView(Context));
            UpdateText();
            UpdateColor();
            UpdateFont();
            Control.SetMaxLines(Element.MaxLines > 0 ? Element.MaxLines : int.MaxValue);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
                return;
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName
                || e.PropertyName == Label.TextTransformProperty.PropertyName)
                UpdateText();
            else if (e.PropertyName == Label.TextColorProperty.PropertyName)
                UpdateColor();
            else if (e.PropertyName == Label.FontSizeProperty.PropertyName || e.PropertyName == Label.FontAttributesProperty.PropertyName)
                UpdateFont();
            else if (e.PropertyName == Label.MaxLinesProperty.PropertyName)
                Control.SetMaxLines(Element.MaxLines > 0 ? Element.MaxLines : int.MaxValue);
        }

        private void UpdateText()
        {
            var formatted = Element.FormattedText;
            // Spans are joined as plain text, so their own fonts and colors are lost, while
            // Xamarin.Forms builds a styled span string for formatted text.
            var text = formatted != null ? string.Concat(formatted.Spans.Select(s => s.Text)) : Element.Text;
            Control.Text = Element.TextTransform == TextTransform.Uppercase ? text?.ToUpperInvariant()
                : Element.TextTransform == TextTransform.Lowercase ? text?.ToLowerInvariant() : text;
        }

        /// <summary>
        /// For Color.Default, the real LabelRenderer keeps the TextView's themed text color, while
        /// this stub sets black.
        /// </summary>
        private void UpdateColor() =>
            Control.SetTextColor(Element.TextColor.IsDefault ? global::Android.Graphics.Color.Black : Element.TextColor.ToAndroid());

        private void UpdateFont()
        {
            // Xamarin.Forms sets the size in scaled pixels, which follow the user's font scale,
            // while this stub turns units into pixels with Density alone; the button's size below
            // does the same.
            Control.TextSize = (float)(Element.FontSize * DeviceSettings.Density);
            var style = (global::Android.Graphics.TypefaceStyle)(int)Element.FontAttributes;
            Control.Typeface = global::Android.Graphics.Typeface.Create(Element.FontFamily, style);
        }
    }

    /// <summary>An Android Button showing the Forms button's text; a click on it clicks the Forms button.</summary>
    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ButtonRenderer(Context) instead.")]
        public ButtonRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                var button = new AButton(Context);
                button.Click += (sender, args) => ((IButtonController)Element)?.SendClicked();
                SetNativeControl(button);
            }

            UpdateText();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null && (e.PropertyName == Button.TextProperty.PropertyName || e.PropertyName == Button.TextColorProperty.PropertyName
                                    || e.PropertyName == Button.FontSizeProperty.PropertyName))
                UpdateText();
        }

        private void UpdateText()
        {
            Control.Text = Element.TextTransform == TextTransform.Uppercase || Element.TextTransform == TextTransform.Default
                ? Element.Text?.ToUpperInvariant() : Element.Text;
            if (!Element.TextColor.IsDefault)
                Control.SetTextColor(Element.TextColor.ToAndroid());
            Control.TextSize = (float)(Element.FontSize * DeviceSettings.Density);
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, this stub's page renderer adds no native views for the page's
    /// children.
    /// </summary>
    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use PageRenderer(Context) instead.")]
        public PageRenderer()
        {
        }
    }

    /// <summary>Holds a container view whose child is the content's renderer, if one is exported for it.</summary>
    public class ScrollViewRenderer : AViewGroup, IVisualElementRenderer
    {
        private readonly AViewGroup _container;

        /// <summary>
        /// The real ScrollViewRenderer is an Android scroll view, while this stub's container is a
        /// plain view group that does not scroll.
        /// </summary>
        public ScrollViewRenderer(AContext context) : base(context)
        {
            _container = new AViewGroup(context);
            AddView(_container);
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ScrollViewRenderer(Context) instead.")]
        public ScrollViewRenderer() : this(Xamarin.Forms.Forms.Context)
        {
        }

        public VisualElement Element { get; private set; }

        public AView View => this;

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= HandlePropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += HandlePropertyChanged;
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
            UpdateContent();
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) => ElementChanged?.Invoke(this, e);

        /// <summary>
        /// The real ScrollViewRenderer measures its content, while this stub always asks for an
        /// empty size.
        /// </summary>
        public SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint) => new SizeRequest();

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScrollView.Content))
                UpdateContent();
        }

        private void UpdateContent()
        {
            _container.RemoveAllViews();
            if (Element is ScrollView scrollView && scrollView.Content != null)
            {
                var content = Stubs.Android.FormsPlatform.GetOrCreateRenderer(scrollView.Content);
                if (content != null)
                {
                    if (content.View.Parent is AViewGroup parent)
                        parent.RemoveView(content.View);
                    _container.AddView(content.View);
                }
            }
        }
    }
}
