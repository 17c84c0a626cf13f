/*
 * Database contract for captured images, their high-resolution images and their recognition
 * request and result data, each keyed by a captured image Guid.
 */
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using System;

namespace BRIRIBEX.WEEDastic.ImageMgmt
{
    public interface IImageDataManager
    {
        void StoreCapturedImageInDatabase(HiResImage hiResImage, CapturedImage capturedImage);

        /// <summary>
        /// The high-resolution id is a nullable Guid, so callers can pass null for it.
        /// </summary>
        void RemoveCapturedImageFromDatabase(Guid capturedImageId, Guid? capturedImageHiResImageId);

        void UpdateCapturedImageInDatabase(CapturedImage capturedImage);

        void RemoveRecognitionResultDataFromDatabase(Guid capturedImageId);
        void RemoveRecognitionRequestDataFromDatabase(Guid capturedImageId);

        /// <summary>
        /// All results for one captured image are stored together as one array.
        /// </summary>
        void StoreRecognitionResultDataInDatabase(WeedRecognitionResult[] weedRecognitionResults, Guid capturedImageId);

        void StoreRecognitionRequestDataInDatabase(WeedRecognitionRequest recognitionRequest, Guid capturedImageId);

        HiResImage LoadHiResImageFromDatabase(Guid capturedImageHiResImageId);
    }
}
