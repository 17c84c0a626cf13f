// Stand-in for MvvmCross 5 (MvvmCross.Core.ViewModels): the application object and the app start that shows the first view model.
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    public interface IMvxAppStart
    {
        /// <summary>
        /// Takes no argument in this stub, unlike MvvmCross, whose IMvxAppStart.Start accepts an
        /// optional hint object.
        /// </summary>
        void Start();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton<IMvxAppStart>(appStart);
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            RegisterAppStart(new MvxAppStart<TViewModel>());
        }
    }

    /// <summary>Shows TViewModel through the registered view dispatcher.</summary>
    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start()
        {
            var request = new MvxViewModelRequest(typeof(TViewModel), null, null);
            if (!Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request))
                throw new MvxException("Could not show the start view model " + typeof(TViewModel).Name);
        }
    }
}
