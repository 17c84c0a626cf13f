// Stand-in for MvvmCross 5 (MvvmCross.Platform.Core): process-wide singletons and running work on the UI thread.
using System;
using Xamarin.Forms;

namespace MvvmCross.Platform.Core
{
    /// <summary>
    /// The constructor makes the new object the current <see cref="Instance"/>. Unlike the
    /// original, a later instance replaces an earlier one, so a process can set up twice.
    /// </summary>
    public abstract class MvxSingleton<TInterface>
        where TInterface : class
    {
        protected MvxSingleton()
        {
            Instance = this as TInterface;
        }

        public static TInterface Instance { get; internal set; }
    }

    /// <summary>
    /// Runs work on the Forms UI thread: inline when already there (or when Forms has no
    /// platform yet, e.g. in tests), otherwise posted with Device.BeginInvokeOnMainThread.
    /// </summary>
    internal static class MvxMainThread
    {
        public static void Run(Action action, bool maskExceptions = true)
        {
            Action guarded = maskExceptions ? () => Masked(action) : action;
            bool invokeRequired;
            try
            {
                invokeRequired = Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                invokeRequired = false; // Forms.Init has not run: there is no UI thread to go to
            }

            if (invokeRequired)
                Device.BeginInvokeOnMainThread(guarded);
            else
                guarded();
        }

        private static void Masked(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Mvx.Error("Exception masked in main thread action: {0}", exception);
            }
        }
    }
}
