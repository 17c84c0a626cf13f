namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Enumerates camera devices.
    /// </summary>
    public enum CameraDevice
    {
        /// <summary>
        /// Rear-facing camera.
        /// </summary>
        Rear,

        /// <summary>
        /// Front-facing camera.
        /// </summary>
        Front
    }
}
