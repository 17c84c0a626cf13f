/*
 * Request body sent to the weed recognition service. ToWeedRecognitionRequest builds it from a
 * captured image, and ToRestRequest turns it into a JSON POST.
 */
using System;
using BRIRIBEX.WEEDastic.Entities;
using RestSharp.Portable;
using RestSharp.Portable.HttpClient;

namespace BRIRIBEX.WEEDastic.WeedRecognition.Dtos
{
    /// <summary>
    /// Plant recognition request DTO.
    /// </summary>
    public class WeedRecognitionRequest
    {
        public Guid ImageId { get; set; }
        /// <summary>
        /// The full image bytes are serialized inside the JSON body.
        /// </summary>
        public byte[] Image { get; set; }
        public double? LocationLongitude { get; set; }
        public double? LocationLatitude { get; set; }
        /// <summary>
        /// Enums are sent as integers: perspective 0 is Undefined, 1 is SideView and 2 is TopView.
        /// </summary>
        public int ImagePerspective { get; set; }
        public int Infestation { get; set; }
        public int GrowthStage { get; set; }
        public string UserId { get; set; }
        public string Device { get; set; }
        public string AppVersion { get; set; }
        public Acceleration CapturedAcceleration { get; set; }
        public string OriginalImageName { get; set; }
        /// <summary>
        /// These times are nullable, but ToWeedRecognitionRequest always fills both.
        /// </summary>
        public DateTime? CaptureDateTimeUtc { get; set; }
        public DateTime? CaptureDateTime { get; set; }

        public int CurrentRegion { get; set; }

        /// <summary>
        /// Converts to REST request object.
        /// </summary>
        /// <returns>Converted REST request object.</returns>
        public RestRequest ToRestRequest()
        {
            // The whole object becomes the JSON body, including every property above; no resource
            // path is set.
            var restRequest = new RestRequest { Method = Method.POST };
            restRequest.AddJsonBody(this);

            return restRequest;
        }
    }
}
