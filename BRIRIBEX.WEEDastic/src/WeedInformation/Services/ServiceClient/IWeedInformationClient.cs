/*
 * Requests weed information with a WeedInformationRequestV2 and returns a WeedInformationResponse;
 * one overload also takes a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;

namespace BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient
{
    public interface IWeedInformationClient
    {
        Task<WeedInformationResponse> GetInformationAsync(WeedInformationRequestV2 request);
        Task<WeedInformationResponse> GetInformationAsync(WeedInformationRequestV2 request, CancellationToken token);
    }
}
