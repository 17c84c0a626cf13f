/*
 * Turns a high-resolution camera image into a processed JPEG. The bytes are decoded to an Android
 * bitmap and copied into an Emgu CV BGR image. That image is passed to the injected IWeedDetector
 * with cropping requested, and the Mat it returns is re-encoded as a JPEG at quality 100.
 */
using BRIRIBEX.WEEDastic.ImageAcquisition.Droid.Helpers;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared;
using System;
using System.Diagnostics;
using System.IO;
using Android.Graphics;
using Emgu.CV;
using Emgu.CV.Structure;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Droid
{
    internal class WeedImagePostProcessing : IWeedImagePostProcessing
    {
        private readonly IWeedDetector _weedDetector;

        public WeedImagePostProcessing(IWeedDetector weedDetector)
        {
            _weedDetector = weedDetector;

            if (weedDetector == null)
            {
                throw new ArgumentNullException(nameof(weedDetector));
            }
        }


        /// <summary>
        /// Null input throws before the try block is entered. Any exception inside the try block is
        /// written to Trace, and null is returned.
        /// </summary>
        public byte[] PostProcessImage(byte[] hiResolutionRawData)
        {
            if (hiResolutionRawData == null)
            {
                throw new ArgumentNullException(nameof(hiResolutionRawData));
            }

            try
            {
   
                Image<Bgr, byte> cvImage = null;

                using (var cameraBitmap = BitmapFactory.DecodeByteArray(hiResolutionRawData, 0, hiResolutionRawData.Length))
                {
                    // Copies the pixels into cvImage so the camera bitmap can be disposed when
                    // this block ends.
                    cvImage =  new Image<Bgr, byte>(cameraBitmap);
                }

                // ProcessFrame requires the evaluation output, but this method does not use it;
                // only the processed image is returned.
                int evaluation;

                using (cvImage)
                using (var outPut = _weedDetector.ProcessFrame(cvImage, out evaluation, true))
                using (var outPutBitmap = outPut.Bitmap)
                using (var stream = new MemoryStream())
                {
                    outPutBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, stream);
                    return stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error while post processing high resolution image data. " + ex.Message);
            }

            return null;
        }
    }
}
