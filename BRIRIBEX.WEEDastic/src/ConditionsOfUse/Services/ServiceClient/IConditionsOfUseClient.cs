/*
 * Contract for posting a conditions-of-use acceptance request and returning the raw REST response
 * for the caller to inspect.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.ConditionsOfUse.Dtos;
using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.Services.ServiceClient
{
    public interface IConditionsOfUseClient
    {
        Task<IRestResponse> AcceptTermsAndConditionsAsync(ConditionsOfUseAcceptanceRequest request); 
    }
}
