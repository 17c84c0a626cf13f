using MvvmCross.Platform;

namespace BRIRIBEX.WEEDastic.IoC
{
    /// <summary>
    /// Helpers around the MvvmCross IoC.
    /// </summary>
    public static class IoCUtil
    {
        /// <summary>
        /// Resolves <typeparamref name="T"/>, or returns <c>NULL</c> when it cannot be resolved.
        /// </summary>
        public static T TryResolve<T>() where T : class
        {
            T service;
            return Mvx.TryResolve(out service) ? service : null;
        }
    }
}
