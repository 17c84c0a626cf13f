using System;

namespace BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac
{
    /// <summary>
    /// The Autofac-specific bootstrapping result containing an <see cref="global::Autofac.IContainer"/> that can 
    /// be updated, e.g. due to platform-specific stuff in <see cref="Navigation.INavigationService"/> usage.
    /// </summary>
    [Diagnostics.Aspects.PostSharp.TraceAspect]
    public class UpdatableContainerBootstrapResult : WEEDastic.Bootstrapping.BootstrapResult
    {
        /// <summary>
        /// The container this bootstrap result encapsulates.
        /// </summary>
        public global::Autofac.IContainer Container { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatableContainerBootstrapResult"/> class.
        /// </summary>
        /// <param name="container">The container that will be used to resolve services. Must not be <c>NULL</c>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="container"/> is <c>NULL</c>.
        /// </exception>
        public UpdatableContainerBootstrapResult(global::Autofac.IContainer container)
        {
            // The container is required up front because UpdateWith writes into it and callers
            // resolve from it.
            if (container == null) throw new ArgumentNullException("container", "Container must not be NULL.");
            this.Container = container;
        }

        /// <summary>
        /// Updates the container using the given <paramref name="builder"/>.
        /// </summary>
        /// <param name="builder">The builder containing the data to update the container. Must not be <c>NULL</c>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="builder"/> is <c>NULL</c>.
        /// </exception>
        public void UpdateWith(global::Autofac.ContainerBuilder builder)
        {
            // Update adds the builder's registrations to the existing container in place; the same
            // Container reference stays valid for everyone holding it.
            if (builder == null) throw new ArgumentNullException("builder", "Builder must not be NULL.");
            builder.Update(this.Container);
        }
    }
}
