using System.Collections.Generic;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.ImageMetadata.UI.ViewModels
{
    /// <summary>
    /// Start data of the <see cref="ImageMetadataViewModel"/>: the photo just taken, if any, and
    /// the photos of the session.
    /// </summary>
    public class ImageMetadataParameter
    {
        public HiResImage HiResImage { get; set; }

        public CapturedImage CapturedImage { get; set; }

        public List<ImageCapturedGuids> ImageCapturedGuidList { get; set; } = new List<ImageCapturedGuids>();
    }
}
