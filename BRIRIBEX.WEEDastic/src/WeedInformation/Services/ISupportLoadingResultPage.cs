/*
 * Loads and removes recognition result and request data by captured image id, and loads
 * high-resolution images by their own id.
 */
using System;
using System.Collections.Generic;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.WeedInformation.Services
{
    public interface ISupportLoadingResultPage
    {
        /// <summary>
        /// Results come back as a sequence, while the request comes back as a single object.
        /// </summary>
        IEnumerable<RecognitionResultsData> LoadRecognitionResultDataFromDatabase(Guid capturedImageId);
        RecognitionRequestData LoadRecognitionRequestDataFromDatabase(Guid capturedImageId);

        void RemoveRecognitionResultDataFromDatabase(Guid capturedImageId);
        void RemoveRecognitionRequestDataFromDatabase(Guid capturedImageId);

        HiResImage LoadHiResImageFromDatabase(Guid capturedImageHiResImageId);
    }
}
