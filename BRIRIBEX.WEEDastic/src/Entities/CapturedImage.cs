/*
 * Persisted record of one captured weed photo. It holds thumbnail bytes, a link by id to the
 * high-resolution image, sensor and location data, and recognition results. The constructor sets
 * the perspective to Undefined and the state to New, while EntityBase assigns a fresh Id.
 */
using System;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Testability;
namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     Captured image data.
    /// </summary>
    public class CapturedImage : EntityBase
    {
        public CapturedImage()
        {
            Perspective = ImagePerspectives.Undefined;
            State = CapturedImageStates.New;
        }

        public byte[] ThumbnailRawData { get; set; }
        /// <summary>
        /// Id of the separately stored HiResImage; the full image bytes are not kept on this
        /// record.
        /// </summary>
        public Guid HiResImageId { get; set; }
        public ImagePerspectives Perspective { get; set; }
        public double AccelerationX { get; set; }
        public double AccelerationY { get; set; }

        public double AccelerationZ { get; set; }

        public int Infestation { get; set; }
        public int GrowthStage { get; set; }
        /// <summary>
        /// Nullable, so a capture without a location fix can be told apart from coordinates of
        /// zero.
        /// </summary>
        public double? LocationLongitude { get; set; }
        public double? LocationLatitude { get; set; }
        public string PlantLocalName { get; set; }
        public string PlantLatinName { get; set; }

        public CapturedImageStates State { get; set; }
        /// <summary>
        /// Both UTC and local capture times are kept, and ToWeedRecognitionRequest copies each one
        /// into the request.
        /// </summary>
        public DateTime CapturedAtUtc { get; set; }
        public DateTime CapturedAt { get; set; }
        public DateTime? UploadedAtUtc { get; set; }
        public string UserId { get; set; }
        public string ServerPath { get; set; }
        /// <summary>
        /// Product recommendation URLs are stored as one string, matching the string form used in
        /// RecognitionResultsMessage.
        /// </summary>
        public string SerializedProductRecommendationUrls { get; set; }
        public string PlantDescription { get; set; }
        public double Probability { get; set; }
    }
}
