// Stand-in for MvvmCross 5 on Android (MvvmCross.Droid.Platform, MvvmCross.Droid.Views): the Android setup and the
// splash screen activity that runs it; and the MobiliTips MvxForms Droid namespace.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using Stubs.Android;

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        private static readonly object Lock = new object();

        protected MvxAndroidSetup(Context applicationContext)
        {
        }

        /// <summary>Namespace of the app's executable code (the app's setup overrides it; nothing here reads it).</summary>
        public virtual string ExecutableNamespace => GetType().Namespace;

        public static MvxAndroidSetup Instance { get; internal set; }

        protected abstract IMvxAndroidViewPresenter CreateViewPresenter();

        /// <summary>The presenter is registered as IMvxAndroidViewPresenter and IMvxViewPresenter.</summary>
        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);
            return new MvxViewDispatcher(presenter);
        }

        /// <summary>The app's setup: the subclass of MvxAndroidSetup in the assembly, made once with the application context.</summary>
        public static MvxAndroidSetup GetOrCreate(System.Reflection.Assembly assembly, Context applicationContext)
        {
            lock (Lock)
            {
                if (Instance != null)
                    return Instance;
                var type = assembly.GetTypes().FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract)
                           ?? throw new MvxException("Could not find a Setup class in " + assembly.GetName().Name);
                Instance = (MvxAndroidSetup)Activator.CreateInstance(type, applicationContext);
                return Instance;
            }
        }
    }
}

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>
    /// OnCreate shows the layout, then runs the app's Setup.Initialize on a background thread (once per process)
    /// and calls InitializationComplete on the MainLooper when it is done.
    /// </summary>
    public abstract class MvxSplashScreenActivity : Activity
    {
        protected const int NoContent = 0;
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId = NoContent)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (_resourceId != NoContent)
                SetContentView(_resourceId);

            var setup = MvvmCross.Droid.Platform.MvxAndroidSetup.GetOrCreate(GetType().Assembly, ApplicationContext);
            if (setup.IsInitialized)
            {
                MainLooper.Instance.Post(InitializationComplete);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    lock (setup)
                        setup.Initialize();
                    MainLooper.Instance.Post(InitializationComplete);
                }
                catch (Exception exception)
                {
                    MainLooper.Instance.Post(() => throw new MvxException(exception, "Setup failed"));
                }
            });
        }

        /// <summary>By default starts the app (IMvxAppStart).</summary>
        public virtual void InitializationComplete() => Mvx.Resolve<IMvxAppStart>().Start();
    }
}

namespace MobiliTips.MvxPlugins.MvxForms.Platform.Droid
{
    /// <summary>The app imports this namespace and uses nothing in it.</summary>
    public static class MvxFormsDroidPlatform
    {
    }
}
