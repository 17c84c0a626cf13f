namespace BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac.MvvmCross
{
    using Autofac;
    using global::Autofac.Extras.MvvmCross;

    /// <summary>
    /// A small <see cref="AutofacMvxIocProvider"/> wrapper.
    /// </summary>
    public class AutofacMvxIocProviderWrapper : AutofacMvxIocProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutofacMvxIocProviderWrapper"/> class.
        /// </summary>
        /// <param name="container">Autofac Container.</param>
        public AutofacMvxIocProviderWrapper(global::Autofac.IContainer container)
            : base(container)
        {
        }
    }
}
