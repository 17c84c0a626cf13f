// Stand-in for Xamarin.Forms.Platform.Android's Forms class (namespace Xamarin.Forms): Init, Context, ViewInitialized;
// and the ExportRenderer attribute.
using System;
using Android.OS;
using AContext = Android.Content.Context;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public class ViewInitializedEventArgs : EventArgs
    {
        public VisualElement View { get; internal set; }

        public AView NativeView { get; internal set; }
    }

    public static class Forms
    {
        /// <summary>The context last passed to Init (the activity).</summary>
        public static AContext Context { get; private set; }

        /// <summary>Raised when a renderer has been made for a view.</summary>
        public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            Stubs.Android.FormsPlatform.Init(activity);
        }

        internal static void SendViewInitialized(VisualElement element, AView nativeView) =>
            ViewInitialized?.Invoke(element, new ViewInitializedEventArgs { View = element, NativeView = nativeView });
    }
}

namespace Xamarin.Forms
{
    /// <summary>[assembly: ExportRenderer(typeof(View), typeof(Renderer))]: HandlerType is the view type, TargetType the renderer.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ViewType = handler;
            RendererType = target;
        }

        internal Type ViewType { get; }

        internal Type RendererType { get; }
    }
}
