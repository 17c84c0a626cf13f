/*
 * Checks camera and location permissions asynchronously, each yielding a bool.
 */
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.Security.PermissionMgmt
{
    public interface IPermissionInspector
    {
        Task<bool> CheckCameraPermission();
        Task<bool> CheckLocationPermission();
    }
}
