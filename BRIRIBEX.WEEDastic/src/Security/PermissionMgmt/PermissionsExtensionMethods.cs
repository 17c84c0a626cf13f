/*
 * Turns a Permissions value into the matching inspector check and runs the continuation when the
 * check succeeds. The method is async void, so callers cannot await it, and every failure inside
 * the try is traced rather than raised.
 */
using System;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Diagnostics;
using MvvmCross.Platform;

namespace BRIRIBEX.WEEDastic.Security.PermissionMgmt
{
    /// <summary>
    /// Extension methods for <see cref="Permissions"/>.
    /// </summary>
    public static class PermissionsExtensionMethods
    {
        /// <summary>
        /// Asks for <paramref name="permission"/> through the registered
        /// <see cref="IPermissionInspector"/> and runs <paramref name="continueWith"/> only when it
        /// is granted.
        /// </summary>
        public static async void DemandAndContinueWith(this Permissions permission, Action continueWith)
        {
            // Placed outside the try, so it is not caught by the trace handler below.
            if (continueWith == null) throw new ArgumentNullException(nameof(continueWith));

            try
            {
                // Resolved on each call; a missing registration ends in the catch.
                var inspector = Mvx.Resolve<IPermissionInspector>();
                bool granted;
                switch (permission)
                {
                    case Permissions.CameraPermission:
                        granted = await inspector.CheckCameraPermission();
                        break;
                    case Permissions.LocationPermission:
                        granted = await inspector.CheckLocationPermission();
                        break;
                    default:
                        // Values that have no check end in the catch and are only traced.
                        throw new NotSupportedException("No check for permission " + permission);
                }

                if (granted)
                {
                    // Runs inside the try, so the continuation's own exceptions are traced as
                    // well.
                    continueWith();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Permission " + permission + " could not be demanded: " + ex);
            }
        }
    }
}
