/*
 * Stored context for one image's recognition request: image id, app version, device, upload time,
 * user and region. The region is kept as an int, matching the integer CurrentRegion sent in
 * WeedRecognitionRequest.
 */
using System;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Testability;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class RecognitionRequestData : EntityBase
    {
        /// <summary>
        /// For deserialization only; leaves every field at its default.
        /// </summary>
        [ExcludeFromCodeCoverage(Justification = "Exists for deserialization purposes only.")]
        [Obsolete("Constructor exists for deserialization purposes only.")]
        public RecognitionRequestData()
        {
        }

        /// <summary>
        /// Takes the region already as an int, so callers convert the Regions enum first.
        /// </summary>
        public RecognitionRequestData(Guid imageId, string appVersion, string device,
            DateTime uploadedAtUtc, string userId, int currentRegion)
        {
            ImageId = imageId;
            AppVersion = appVersion;
            Device = device;
            UploadedAtUtc = uploadedAtUtc;
            UserId = userId;
            CurrentRegion = currentRegion;
        }

        /// <summary>
        /// Links to the captured image; this is distinct from the record's own Id.
        /// </summary>
        public Guid ImageId { get; set; }

        public string Device { get; set; }
        public string AppVersion { get; set; }
        public string UserId { get; set; }
        public DateTime UploadedAtUtc { get; set; }

        public int CurrentRegion { get; set; }
    }
}
