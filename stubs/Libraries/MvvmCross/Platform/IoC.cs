// Stand-in for MvvmCross 5 (MvvmCross.Platform.IoC): the IoC provider contract that the static Mvx facade uses.
using System;

namespace MvvmCross.Platform.IoC
{
    public interface IMvxIoCProvider
    {
        object Resolve(Type type);
        bool TryResolve(Type type, out object resolved);

        /// <summary>Constructs the type (registered or not), resolving its constructor arguments.</summary>
        object IoCConstruct(Type type);

        void RegisterSingleton(Type serviceType, object theObject);
    }
}
