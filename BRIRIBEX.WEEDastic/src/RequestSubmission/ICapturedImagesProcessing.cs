/*
 * Sends a captured image and returns a status code paired with a WeedRecognitionParameter; the
 * caller supplies a CancellationTokenSource.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.RequestSubmission
{
    public interface ICapturedImagesProcessing
    {
        Task<Tuple<WeedRecognitionResultStatusCodes, WeedRecognitionParameter>> SendRequest(CapturedImage capturedImage, CancellationTokenSource cancellationTokenSource);
    }
}
