/*
 * Submits recognition feedback asynchronously, returning a RecognitionFeedbackResponse for the
 * request.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos;

namespace BRIRIBEX.WEEDastic.WeedRecognitionFeedback.ServiceClient
{
    public interface IWeedRecognitionFeedbackClient
    {
        Task<RecognitionFeedbackResponse> SubmitRecognitionFeedbackAsync(RecognitionFeedbackRequest request);
    }
}
