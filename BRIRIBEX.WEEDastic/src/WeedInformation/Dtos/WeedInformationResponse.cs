namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
	   /// <summary>
	   /// The location page shows the entry of the result's WeedId, or the first one when no WeedId is given.
	   /// </summary>
	   public class WeedInformationResponse
    {
        /// <summary>
        /// Gets or sets array of weeds <see cref="Weed"/>
        /// </summary>
        public WeedInformation[] Weeds { get; set; }
    }
}
