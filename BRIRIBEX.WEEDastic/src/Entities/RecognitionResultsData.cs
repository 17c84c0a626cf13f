/*
 * Stored recognition result for one image, copying the probability, weed id and EPPO code from a
 * server result.
 */
using System;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.App.Common.Entities;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class RecognitionResultsData : EntityBase
    {
        public RecognitionResultsData()
        {
        }

        /// <summary>
        /// Copies fields from the server result; a null result throws NullReferenceException at the
        /// first access.
        /// </summary>
        public RecognitionResultsData(WeedRecognitionResult weedRecognitionResult, Guid imageId)
        {
            ImageId = imageId;
            Probability = weedRecognitionResult.Probability;
            WeedId = weedRecognitionResult.WeedId;
            EppoCode = weedRecognitionResult.EppoCode;
        }

        /// <summary>
        /// Links to the image. Each record still gets its own Id, so one image can have several
        /// results.
        /// </summary>
        public Guid ImageId { get; set; }
        public double Probability { get; set; }
        public Guid WeedId { get; set; }
        public string EppoCode { get; set; }
    }
}
