// Stand-in for Plugin.Permissions (the Android part): permissions are granted unless the host denies them
// (DeviceSettings.DeniedPermissions holds the names, e.g. "Camera", "Location").
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Stubs.Android;

namespace Plugin.Permissions
{
    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        /// <summary>The user's answer is the host's setting, so requests complete at once.</summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                results[permission] = Status(permission);
            return Task.FromResult(results);
        }

        /// <summary>Requests never wait for the activity's result here, so there is nothing to complete.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        private static PermissionStatus Status(Permission permission) =>
            DeviceSettings.IsDenied(permission.ToString()) ? PermissionStatus.Denied : PermissionStatus.Granted;
    }
}
