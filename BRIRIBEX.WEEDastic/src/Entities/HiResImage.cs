/*
 * Entity holding the raw bytes of a high-resolution photo; CapturedImage refers to it by id.
 */
using System;
using BRIRIBEX.WEEDastic.Testability;

namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     High-resolution image.
    /// </summary>
    public class HiResImage : EntityBase
    {
        public byte[] RawData { get; set; }

        /// <summary>
        /// This parameterless constructor is for deserialization only; the Obsolete mark makes
        /// direct use raise a warning.
        /// </summary>
        [ExcludeFromCodeCoverage(Justification = "Exists for deserialization purposes only.")]
        [Obsolete("Constructor exists for deserialization purposes only.")]
        public HiResImage()
        {
        }
        public HiResImage(byte[] imageData)
        {
            // Rejecting null means RawData starts out non-null when this constructor is used.
            if (imageData == null)
            {
                throw new ArgumentNullException("imageData", "Raw image data must not be NULL.");
            }

            RawData = imageData;
        }
    }
}
