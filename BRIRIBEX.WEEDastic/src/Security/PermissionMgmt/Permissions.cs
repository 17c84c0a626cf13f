/*
 * Three permission kinds: camera (0), location (1) and storage (2).
 */
namespace BRIRIBEX.WEEDastic.Security.PermissionMgmt
{
    public enum Permissions
    {
        CameraPermission,
        LocationPermission,
        StoragePermission
    }
}
