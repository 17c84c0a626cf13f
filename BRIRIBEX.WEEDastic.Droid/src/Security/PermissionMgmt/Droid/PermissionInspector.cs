/*
 * Tightens the base camera permission check by actually trying the device camera: access is
 * reported only when the base check passes and Camera.Open returns a camera without throwing.
 */
using System;
using System.Threading.Tasks;
using Android.Hardware;
using Chance.MvvmCross.Plugins.UserInteraction;

namespace BRIRIBEX.WEEDastic.Security.PermissionMgmt.Droid
{
    public class PermissionInspector : DefaultPermissionInspector
    {
        public PermissionInspector(IUserInteraction userInteraction, LocalizationMgmt.ILocalizationManager localizationManager) : base(userInteraction, localizationManager)
        {
        }

        public override async Task<bool> CheckCameraPermission()
        {
            var baseValue = await base.CheckCameraPermission();

            if (!baseValue)
            {
                return false;
            }

            try
            {
                var camera = Camera.Open();

                if (null == camera)
                {
                    return false;
                }

                // The probe releases the camera at once, so the check does not keep the device
                // camera held after it returns.
                camera.Release();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
