/*
 * Exposes the current UI culture, the current formatting culture and the invariant culture through
 * ICurrentCultureProvider; each getter reads CultureInfo afresh, so later culture changes are
 * reflected.
 */
using System.Globalization;

namespace BRIRIBEX.WEEDastic.CurrentCultureProvisioning
{
    public class CurrentCultureProvider : ICurrentCultureProvider
    {
        public CultureInfo CurrentUICulture
        {
            get
            {
                return CultureInfo.CurrentUICulture;
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return CultureInfo.CurrentCulture;
            }
        }

        public CultureInfo InvariantCulture
        {
            get
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
