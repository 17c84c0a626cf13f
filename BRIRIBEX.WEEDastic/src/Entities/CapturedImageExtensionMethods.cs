/*
 * Builds the weed recognition request sent to the server. It combines a stored CapturedImage, the
 * separately loaded HiResImage, and caller-supplied context such as app version, device, user and
 * region.
 */
using System;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;

namespace BRIRIBEX.WEEDastic.Entities
{
    public static class CapturedImageExtensionMethods
    {
        [TraceAspect]
        public static WeedRecognitionRequest ToWeedRecognitionRequest(this CapturedImage capturedImage, string appVersion, string device, DateTime uploadedAtUtc, string userId, HiResImage hiResImage, Regions currentRegion)
        {
            // Guards the source record, whose fields fill most of the request.
            if (capturedImage == null)
            {
                throw new ArgumentNullException("capturedImage", "Image info must not be NULL.");
            }

            // Enums become integers in the request, so a TopView perspective is sent as 2 and the
            // region as its numeric value. Acceleration is regrouped from three flat fields into
            // one Acceleration object. The image bytes and ImageId come from hiResImage, not from
            // the captured record. OriginalImageName is left unset.
            return new WeedRecognitionRequest()
            {
                CapturedAcceleration = new Acceleration()
                {
                    X = capturedImage.AccelerationX,
                    Y = capturedImage.AccelerationY,
                    Z = capturedImage.AccelerationZ
                },
                CaptureDateTime = capturedImage.CapturedAt,
                CaptureDateTimeUtc = capturedImage.CapturedAtUtc,
                LocationLatitude = capturedImage.LocationLatitude,
                LocationLongitude = capturedImage.LocationLongitude,
                ImagePerspective = (int)capturedImage.Perspective,
                Infestation = capturedImage.Infestation,
                GrowthStage = capturedImage.GrowthStage,
                Device = device,
                AppVersion = appVersion,
                Image = hiResImage.RawData,
                ImageId = hiResImage.Id,
                UserId = userId,
                CurrentRegion = (int)currentRegion
            };
        }
    }
}
