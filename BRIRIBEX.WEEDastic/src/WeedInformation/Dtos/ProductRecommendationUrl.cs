/*
 * Holds one product recommendation for a weed: the weed id, a name, a link, and a thumbnail given
 * both as a URL and as raw bytes.
 */
using System;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
    public class ProductRecommendationUrl
    {

        public Guid WeedId { get; set; }
        public String Name { get; set; }
        public String Url { get; set; }

        public String ThumbnailImageUrl { get; set; }
        public byte[] ThumbnailImage { get; set; }
    }
}
