// Stand-in for MvvmCross 5 (MvvmCross.Platform.IoC): the IoC provider contract that the static Mvx facade uses.
using System;

namespace MvvmCross.Platform.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve(Type type);
        bool CanResolve<T>();
        object Resolve(Type type);
        T Resolve<T>();
        bool TryResolve(Type type, out object resolved);
        bool TryResolve<T>(out T resolved);

        /// <summary>Constructs the type (registered or not), resolving its constructor arguments.</summary>
        object IoCConstruct(Type type);
        T IoCConstruct<T>();

        void RegisterSingleton(Type serviceType, object theObject);
        void RegisterSingleton(Type serviceType, Func<object> theConstructor);
        void RegisterSingleton<TInterface>(TInterface theObject);
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor);
        void RegisterType(Type serviceType, Type implementationType);
        void RegisterType(Type serviceType, Func<object> constructor);
    }
}
