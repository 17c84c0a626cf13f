using System.Collections.Generic;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.UI.ViewModels
{
    /// <summary>
    ///     Container to package captured image IDs with optional parameters.
    /// </summary>
    public class ImageCapturingParameter
    {
        /// <summary>
        /// Starts as an empty list, so callers can add items without a null check.
        /// </summary>
        public List<ImageCapturedGuids> ImageCapturedGuidList { get; set; } = new List<ImageCapturedGuids>();
    }
}
