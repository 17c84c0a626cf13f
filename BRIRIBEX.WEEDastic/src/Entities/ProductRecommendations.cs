/*
 * Wrapper holding a list of product recommendation URL entries.
 */
using System.Collections.Generic;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class ProductRecommendations
    {
        public List<ProductRecommendationUrl> ProductRecommendationUrl { get; set; }
    }
}
