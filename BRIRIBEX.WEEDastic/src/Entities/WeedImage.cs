/*
 * Image of a known weed, tagged with perspective and size category, and linked to the weed by
 * WeedId.
 */
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class WeedImage
    {
        public Guid Id { get; set; }
        public Guid WeedId { get; set; }
        public ImagePerspectives Perspective { get; set; }
        public byte[] Image { get; set; }
        public WeedImageSizeCategories SizeCategory { get; set; }
    }
}
