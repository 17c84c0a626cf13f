// Stand-in for MvvmCross 5 (MvvmCross.Core.Views): the presenter and view dispatcher contracts, and a dispatcher over Xamarin.Forms' UI thread.
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Views
{
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void ChangePresentation(MvxPresentationHint hint);
    }

    public interface IMvxViewDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>
    /// Hands requests and hints to the presenter on the UI thread: inline when already on it,
    /// otherwise through Device.BeginInvokeOnMainThread (so the call returns before the page
    /// changes).
    /// </summary>
    public class MvxViewDispatcher : IMvxViewDispatcher
    {
        public MvxViewDispatcher(IMvxViewPresenter presenter)
        {
            Presenter = presenter ?? throw new ArgumentNullException(nameof(presenter));
        }

        private IMvxViewPresenter Presenter { get; }

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            MvxMainThread.Run(action, maskExceptions);
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            return RequestMainThreadAction(() => Presenter.Show(request));
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return RequestMainThreadAction(() => Presenter.ChangePresentation(hint));
        }
    }
}
