/*
 * Asks for the images of the given weeds in the listed size categories.
 */
using RestSharp.Portable;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
	public class WeedImagesRequest : WeedInformationRequestBase
	{
		public WeedImageSizeCategories[] ExpectedSizes { get; set; }
	}
}
