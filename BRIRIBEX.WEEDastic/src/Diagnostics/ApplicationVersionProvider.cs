using System;
using System.Reflection;

namespace BRIRIBEX.WEEDastic.Diagnostics
{
    /// <summary>
    /// Provides the version of the shared app assembly.
    /// </summary>
    public static class ApplicationVersionProvider
    {
        /// <summary>
        /// The version of this assembly.
        /// </summary>
        public static Version Version
        {
            get { return typeof(ApplicationVersionProvider).GetTypeInfo().Assembly.GetName().Version; }
        }

        /// <summary>
        /// Returns the version as "major.minor.build".
        /// </summary>
        public static string ToCanonicalName(Version version)
        {
            if (version == null) throw new ArgumentNullException(nameof(version));

            return string.Format("{0}.{1}.{2}", version.Major, version.Minor, Math.Max(version.Build, 0));
        }
    }
}
