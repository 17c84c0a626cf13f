/*
 * Contract supplying the UI, current and invariant cultures through one injectable provider.
 */
using System.Globalization;

namespace BRIRIBEX.WEEDastic.CurrentCultureProvisioning
{
    public interface ICurrentCultureProvider
    {
        CultureInfo CurrentUICulture { get; }
        CultureInfo CurrentCulture { get; }
        CultureInfo InvariantCulture { get; }
    }
}
