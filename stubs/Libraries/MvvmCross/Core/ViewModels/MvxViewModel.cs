// Stand-in for MvvmCross 5 (MvvmCross.Core.ViewModels): the view model base with navigation through the view dispatcher.
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        void Start();
    }

    /// <summary>
    /// A public Init method on the concrete view model is not part of this class: the view model
    /// loader finds it by reflection and fills its parameters by name.
    /// </summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        private IMvxViewDispatcher _viewDispatcher;

        /// <summary>Defaults to the registered IMvxViewDispatcher; null when none is registered.</summary>
        public IMvxViewDispatcher ViewDispatcher
        {
            get
            {
                if (_viewDispatcher != null)
                    return _viewDispatcher;
                return Mvx.TryResolve<IMvxViewDispatcher>(out var dispatcher) ? dispatcher : null;
            }
            set { _viewDispatcher = value; }
        }

        public virtual void Start()
        {
        }

        protected bool ChangePresentation(MvxPresentationHint hint)
        {
            var dispatcher = ViewDispatcher;
            return dispatcher != null && dispatcher.ChangePresentation(hint);
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return ChangePresentation(new MvxClosePresentationHint(viewModel));
        }
    }
}
