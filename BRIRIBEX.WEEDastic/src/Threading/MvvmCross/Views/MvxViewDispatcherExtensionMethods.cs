using System;
using MvvmCross.Core.Views;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Threading.MvvmCross.Views
{
    /// <summary>
    /// Extension methods for <see cref="IMvxViewDispatcher"/>.
    /// </summary>
    public static class MvxViewDispatcherExtensionMethods
    {
        /// <summary>
        /// Runs <paramref name="action"/> at once when already on the UI thread, so it keeps its
        /// place in the rendering order; otherwise posts it to the UI thread.
        /// </summary>
        public static void RequestMainThreadActionIfRequired(this IMvxViewDispatcher viewDispatcher, Action action)
        {
            if (viewDispatcher == null) throw new ArgumentNullException(nameof(viewDispatcher));
            if (action == null) throw new ArgumentNullException(nameof(action));

            if (!Device.IsInvokeRequired)
            {
                action();
                return;
            }

            viewDispatcher.RequestMainThreadAction(action);
        }
    }
}
