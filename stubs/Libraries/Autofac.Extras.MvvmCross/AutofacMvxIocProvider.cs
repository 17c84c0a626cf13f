// Stand-in for Autofac.Extras.MvvmCross: the MvvmCross IoC provider over an Autofac container.
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;

namespace Autofac.Extras.MvvmCross
{
    /// <summary>
    /// Resolves from the container; registrations made through MvvmCross are added to the same
    /// container afterwards (ContainerBuilder.Update). Creating one makes it the provider that
    /// the static Mvx calls use.
    /// </summary>
    public class AutofacMvxIocProvider : MvxSingleton<IMvxIoCProvider>, IMvxIoCProvider
    {
        private readonly IContainer _container;
        private readonly object _updateLock = new object();

        public AutofacMvxIocProvider(IContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public object Resolve(Type type) => _container.Resolve(type);

        public bool TryResolve(Type type, out object resolved) => _container.TryResolve(type, out resolved);

        /// <summary>
        /// A registered type comes from the container; any other concrete type is built with its
        /// greediest public constructor whose parameters the container can all supply (or that
        /// have defaults).
        /// </summary>
        public object IoCConstruct(Type type)
        {
            if (_container.IsRegistered(type))
                return _container.Resolve(type);

            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || _container.IsRegistered(p.ParameterType)));
            if (constructor == null)
                throw new MvxException("No constructor of " + type.FullName + " can be satisfied from the container");

            var args = constructor.GetParameters()
                .Select(p => _container.IsRegistered(p.ParameterType) ? _container.Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();
            return constructor.Invoke(args);
        }

        public void RegisterSingleton(Type serviceType, object theObject)
        {
            if (theObject == null)
                throw new ArgumentNullException(nameof(theObject));
            lock (_updateLock)
            {
                var builder = new ContainerBuilder();
                builder.RegisterInstance(theObject).As(serviceType).ExternallyOwned();
#pragma warning disable CS0618 // Update is obsolete in Autofac 4.x but still works
                builder.Update(_container);
#pragma warning restore CS0618
            }
        }
    }
}
