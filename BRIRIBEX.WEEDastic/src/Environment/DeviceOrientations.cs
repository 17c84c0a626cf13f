using System;

namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Device orientations enum.
    /// </summary>
    [Flags]
    // ReSharper disable once InconsistentNaming
    public enum DeviceOrientations
    {
        /// <summary>
        /// Portrait and Landscape are base bits. The specific orientations add one extra bit each,
        /// so masking with Portrait or Landscape matches all their variants.
        /// </summary>
        None = 0,
        Portrait = 1,
        Landscape = 2,
        /// <summary>
        /// 1 | 4 = 5.
        /// </summary>
        PortraitUp = Portrait | (1 << 2),
        PortraitDown = Portrait | (1 << 3),
        LandscapeLeft = Landscape | (1 << 4),
        LandscapeRight = Landscape | (1 << 5),
    }
}
