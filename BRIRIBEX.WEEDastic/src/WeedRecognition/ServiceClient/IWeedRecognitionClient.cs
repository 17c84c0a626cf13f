/*
 * Submits a WeedRecognitionRequest asynchronously and returns a WeedRecognitionResponse; one
 * overload also takes a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;

namespace BRIRIBEX.WEEDastic.WeedRecognition.ServiceClient
{
    public interface IWeedRecognitionClient
    {
        Task<WeedRecognitionResponse> SubmitWeedRecognitionRequestAsync(WeedRecognitionRequest request);
        Task<WeedRecognitionResponse> SubmitWeedRecognitionRequestAsync(WeedRecognitionRequest request, CancellationToken token);
    }
}
