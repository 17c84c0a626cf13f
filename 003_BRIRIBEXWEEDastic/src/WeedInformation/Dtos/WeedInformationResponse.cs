namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
	   /// <summary>
	   /// The first entry of Weeds is the one shown on the location page.
	   /// </summary>
	   public class WeedInformationResponse
    {
        /// <summary>
        /// Gets or sets array of weeds <see cref="Weed"/>
        /// </summary>
        public WeedInformation[] Weeds { get; set; }
    }
}
