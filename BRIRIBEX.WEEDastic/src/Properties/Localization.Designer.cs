using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BRIRIBEX.WEEDastic.Properties
{
    /// <summary>
    /// Strongly typed access to the texts in Localization.resx.
    /// </summary>
    public class Localization
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The resource manager of Localization.resx.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new ResourceManager("BRIRIBEX.WEEDastic.Properties.Localization", typeof(Localization).GetTypeInfo().Assembly);
                }

                return _resourceManager;
            }
        }

        /// <summary>
        /// The culture used for the lookups of this class.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The name of the app.
        /// </summary>
        public static string AppName
        {
            get { return ResourceManager.GetString("AppName", Culture); }
        }
    }
}
