using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.UI.MarkupExtensions
{
    /// <summary>
    /// Markup extension to switch platform specific.
    /// </summary>
    public class OnPlatformExtension : IMarkupExtension
    {
        public string iOS { get; set; }
        public string Android { get; set; }
        public string Windows { get; set; }
        /// <summary>
        /// Must be set, since ProvideValue reads its name. It selects how the platform string is
        /// parsed.
        /// </summary>
        public Type Type { get; set; }

        private Func<TargetPlatform> GetTargetPlatformFunc { get; set; }

        /// <summary>
        /// Initializes a new instance of the OnPlatformExtension class.
        /// </summary>
        public OnPlatformExtension() : this(() => Device.OS)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OnPlatformExtension class with a custom method for getting the target platform.
        /// </summary>
        /// <param name="getTargetPlatformFunc">a custom method for getting the target platform</param>
        public OnPlatformExtension(Func<TargetPlatform> getTargetPlatformFunc)
        {
            // Lets the caller supply the platform, e.g. in tests.
            GetTargetPlatformFunc = getTargetPlatformFunc;
        }

        /// <summary>
        /// Provides a value for the specified type.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The according value for the specified platform.</returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Matched by the lower-cased simple type name, e.g. typeof(Double) gives "double" and
            // typeof(GridLength) gives "gridlength".
            switch (Type.Name.ToLower())
            {
                case "double":
                    return ConvertValue(value => double.Parse(value));
                case "gridlength":
                    // Always an absolute length, e.g. "40" gives 40 units.
                    return ConvertValue(value => new GridLength(double.Parse(value)));
                case "boolean":
                    return ConvertValue(value => bool.Parse(value));
                case "color":
                    return ConvertValue(value => new ColorTypeConverter().ConvertFromInvariantString(value));
                case "string":
                    return ConvertValue(value => value);
                case "int32":
                    return ConvertValue(value => int.Parse(value));
                default:
                    if (Type.Name.ToLower().Substring(1) == "nt32")
                    {
                        return ConvertValue(value => int.Parse(value));
                    }
                    throw new NotSupportedException("Unknown Type.");
            }
        }

        private object ConvertValue(Func<string, object> convertFunc)
        {
            // Only Windows, Android and iOS are handled, and any other platform throws. An unset
            // platform value passes null to the parser, which throws for double, boolean and int32
            // and returns null for string.
            switch (GetTargetPlatformFunc())
            {
                case TargetPlatform.Windows:
                    return convertFunc(Windows);
                case TargetPlatform.Android:
                    return convertFunc(Android);
                case TargetPlatform.iOS:
                    return convertFunc(iOS);
                default:
                    throw new PlatformNotSupportedException("Unknown platform " + GetTargetPlatformFunc());
            }
        }
    }
}
