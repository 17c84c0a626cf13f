/*
 * Each public check funnels into CheckPermission with its permission and the localization key of
 * its refusal text. The current status is read first, and the system dialog is raised only when
 * that status is not Granted. Any final status other than Granted ends in an alert and false.
 */
using System;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using Chance.MvvmCross.Plugins.UserInteraction;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace BRIRIBEX.WEEDastic.Security.PermissionMgmt
{
    /// <summary>
    /// Asks the operating system for a permission; when it is refused, the user is told so.
    /// </summary>
    public class DefaultPermissionInspector : IPermissionInspector
    {
        private readonly IUserInteraction _userInteraction;
        private readonly ILocalizationManager _localizationManager;

        public DefaultPermissionInspector(IUserInteraction userInteraction, ILocalizationManager localizationManager)
        {
            if (userInteraction == null) throw new ArgumentNullException(nameof(userInteraction));
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));

            _userInteraction = userInteraction;
            _localizationManager = localizationManager;
        }

        /// <summary>
        /// Virtual, so a subclass can change a single check.
        /// </summary>
        public virtual Task<bool> CheckCameraPermission()
        {
            return CheckPermission(Permission.Camera, "CameraPermissionDenied");
        }

        public virtual Task<bool> CheckLocationPermission()
        {
            return CheckPermission(Permission.Location, "LocationPermissionDenied");
        }

        private async Task<bool> CheckPermission(Permission permission, string deniedMessageKey)
        {
            // No dialog appears for a permission that is already granted.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                // When the answer lacks the permission, TryGetValue sets status to the enum's
                // default value instead of keeping the old one.
                results.TryGetValue(permission, out status);
            }

            if (status == PermissionStatus.Granted)
            {
                return true;
            }

            // The alert is not awaited, so false is returned while it may still be showing.
            _userInteraction.Alert(_localizationManager.GetLocalizedString(deniedMessageKey), null,
                _localizationManager.GetLocalizedString("Warning"), _localizationManager.GetLocalizedString("Ok"));
            return false;
        }
    }
}
