// Stand-in for MvvmCross 5 (MvvmCross.Platform): the static Mvx facade over the current IoC provider and the trace calls.
using System;
using System.Diagnostics;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
    /// <summary>Every call goes to the current <see cref="IMvxIoCProvider"/> singleton.</summary>
    public static class Mvx
    {
        private static IMvxIoCProvider Provider
        {
            get
            {
                var provider = MvxSingleton<IMvxIoCProvider>.Instance;
                if (provider == null)
                    throw new MvxException("No IoC provider has been created yet");
                return provider;
            }
        }

        public static T Resolve<T>() => (T)Provider.Resolve(typeof(T));

        public static bool TryResolve<T>(out T resolved)
        {
            var provider = MvxSingleton<IMvxIoCProvider>.Instance;
            if (provider != null && provider.TryResolve(typeof(T), out var obj) && obj is T typed)
            {
                resolved = typed;
                return true;
            }
            resolved = default(T);
            return false;
        }

        public static void RegisterSingleton<TInterface>(TInterface theObject) =>
            Provider.RegisterSingleton(typeof(TInterface), theObject);

        public static object IocConstruct(Type type) => Provider.IoCConstruct(type);

        /// <summary>
        /// This stub writes straight to Debug output, whereas MvvmCross routes trace calls through
        /// its registered trace service.
        /// </summary>
        public static void Trace(string format, params object[] args) =>
            Debug.WriteLine("mvx:Diagnostic: " + Format(format, args));

        public static void Error(string format, params object[] args) =>
            Console.Error.WriteLine("mvx:Error: " + Format(format, args));

        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }
    }
}
