// Stand-in for Plugin.Permissions (the shared part): CrossPermissions.Current hands on to the
// platform's implementation, a type named Plugin.Permissions.PermissionsImplementation in a loaded
// assembly (stubs/Android has the Android one), as the real plug-in's platform assemblies do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly Lazy<IPermissions> Implementation = new Lazy<IPermissions>(CreatePermissions);

        public static IPermissions Current
        {
            get
            {
                var current = Implementation.Value;
                if (current == null)
                {
                    throw new NotImplementedException("This functionality is not implemented in the portable version of this assembly.");
                }

                return current;
            }
        }

        private static IPermissions CreatePermissions()
        {
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType("Plugin.Permissions.PermissionsImplementation", false))
                .FirstOrDefault(t => t != null);
            return (IPermissions)type?.GetProperty("Current").GetValue(null);
        }
    }
}
