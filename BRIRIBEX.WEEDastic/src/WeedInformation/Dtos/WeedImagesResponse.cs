/*
 * Carries the weed images returned for a WeedImagesRequest.
 */
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
	public class WeedImagesResponse
	{
		public WeedImage[] Images { get; set; }
	}
}
