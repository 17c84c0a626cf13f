using System;
using System.Collections.Generic;
using System.Linq;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
    /// <summary>
    /// Weed details as returned by the backend and cached on the device. LocalizedData nests
    /// further entries of the same type, one per language.
    /// </summary>
    public class WeedInformation
    {
        /// <summary>
        /// Gets or sets the primary key of the weed <see cref="WeedInformation"/>
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets category of the weed <see cref="WeedCategories"/>
        /// </summary>
        public WeedCategories Category { get; set; }

		/// <summary>
		/// Gets or sets the EPPO code of the weed. If not specified <see cref="String.Empty"/>
		/// </summary>
		public String EppoCode { get; set; }

        /// <summary>
        /// Gets or sets the language ISO 639-1 code of the returned WeedInformation.
        /// </summary>
        public String Language { get; set; }

        /// <summary>
        /// Gets or sets the Latin name of the weed.
        /// </summary>
        public String LatinName { get; set; }

        /// <summary>
        /// Gets or sets primary name of the weed.
        /// </summary>
        public String Name { get; set; }

		/// <summary>
		/// Gets or sets an Array of <see cref="WeedImage"/>. While <see cref="WeedImage.Size"/> determines the size of image.
		/// </summary>
		public WeedImage[] Thumbnails { get; set; }

        /// <summary>
        /// Gets or sets the description of the Weed <see cref="WeedInformation"/>.
        /// </summary>
		public String Description { get; set; }

        /// <summary>
        /// Gets or sets measures to control the Weed <see cref="WeedInformation"/>.
        /// </summary>
		public String Measures { get; set; }

        /// <summary>
        /// Gets or sets the appearance of the weed in different growth stages.  See <see cref="WeedAppearance"/>
        /// </summary>
        public WeedAppearance Appearance { get; set; }

        /// <summary>
        /// Gets or sets the date and time of the last modification of the <see cref="WeedInformation"/>. As DateTime unspecified.
        /// </summary>
        public DateTime LastChangedAt { get; set; }

		/// <summary>
		/// Gets or sets if this weed is discontinued <see cref="Weed"/>
		/// </summary>
		public bool IsDiscontinued { get; set; }

        /// <summary>
        /// Gets or sets the list of product recommendations <see cref="ProductRecommendationUrl"/>
        /// 
        /// This list of product recommendations needs to be synchronized separately from this list.
        /// </summary>
        public List<ProductRecommendationUrl> ProductRecommendationUrls { get; set; }

        /// <summary>
        /// Gets or sets the list of localized weed informations for this weed.
        /// </summary>
        public List<WeedInformation> LocalizedData { get; set; }

	    /// <summary>
	    /// Gets or sets the DateTime of local relevance when the Weed was cached on a device.
	    /// </summary>
	    public DateTime DateCached { get; set; }
	}
}
