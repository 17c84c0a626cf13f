using System;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;

namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    /// <summary>
    ///     Implements a dependency injection experience to retrieve the opened Camera from view models.
    /// </summary>
    public class CameraRegistry : ICameraRegistry
    {
        #region private properties
        /// <summary>
        /// A weak reference, so the registry does not keep the camera alive. Once the camera is
        /// collected, TryGetCamera returns false.
        /// </summary>
        private WeakReference<ICamera> Camera { get; set; }
        #endregion

        /// <summary>
        ///     Registers the given camera for the duration of the application.
        /// </summary>
        /// <param name="camera">The camera to register. Must not be NULL.</param>
        [TraceAspect]
        public void RegisterCamera(ICamera camera)
        {
            if (camera == null) throw new ArgumentNullException(nameof(camera), "Camera must not be NULL.");

            // A new registration replaces the previous one.
            Camera = new WeakReference<ICamera>(camera);
        }

        /// <summary>
        ///     Tries to get the <see cref="Camera" /> registered via <see cref="RegisterCamera" />.
        /// </summary>
        /// <param name="camera">Reference to the camera.</param>
        /// <returns>true, if Camera is available and alive, otherwise false.</returns>
        [TraceAspect]
        public bool TryGetCamera(out ICamera camera)
        {
            camera = null;

            // camera is null whenever this returns false.
            return Camera != null && Camera.TryGetTarget(out camera);
        }
    }
}
