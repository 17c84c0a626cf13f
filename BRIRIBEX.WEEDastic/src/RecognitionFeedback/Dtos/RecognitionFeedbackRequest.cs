/*
 * Feedback on a recognition, sent as a JSON POST: image, user, chosen weed, feedback type and the
 * original results.
 */
using System;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using RestSharp.Portable;
using RestSharp.Portable.HttpClient;

namespace BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos
{
    public class RecognitionFeedbackRequest
    {
        public Guid ImageId { get; set; }
        public string UserId { get; set; }
        public Guid WeedId { get; set; }
        public RecognitionFeedbackType FeedbackType { get; set; }
        public WeedRecognitionResult[] RecognitionResults { get; set; }

        /// <summary>
        /// Serializes the whole object as the body; no resource is set, only the method and the
        /// JSON body.
        /// </summary>
        public RestRequest ToRestRequest()
        {
            var restRequest = new RestRequest { Method = Method.POST };
            restRequest.AddJsonBody(this);

            return restRequest;
        }
    }
}
