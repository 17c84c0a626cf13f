/*
 * Requests weed images asynchronously, sending a WeedImagesRequest and returning a
 * WeedImagesResponse.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;

namespace BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient
{
    public interface IWeedImagesClient
    {
        Task<WeedImagesResponse> GetImagesAsync(WeedImagesRequest request);
    }
}
