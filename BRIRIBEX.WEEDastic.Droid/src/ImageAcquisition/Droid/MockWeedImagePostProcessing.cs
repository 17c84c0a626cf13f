/*
 * Turns raw camera image bytes into a processed JPEG for mock weed detection. The bytes are
 * decoded to an Android bitmap and copied into an Emgu CV BGR image. That image is passed to the
 * injected IMockWeedDetector, and the Mat it returns is re-encoded as a JPEG at quality 100.
 */
using System;
using System.Diagnostics;
using System.IO;
using Android.Graphics;
using BRIRIBEX.WEEDastic.ImageAcquisition.Droid.Helpers;
using Emgu.CV;
using Emgu.CV.Structure;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared.ForTesting;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Droid
{
public class MockWeedImagePostProcessing : IMockWeedImagePostProcessing 
    {
        private readonly IMockWeedDetector _weedDetector;

        public MockWeedImagePostProcessing(IMockWeedDetector weedDetector)
        {
            _weedDetector = weedDetector;

            if (weedDetector == null)
            {
                throw new ArgumentNullException(nameof(weedDetector));
            }
        }

        /// <summary>
        /// A null array throws before the try block is entered. Any exception inside the try block
        /// is written to Trace, and the method returns null instead of bytes.
        /// </summary>
        public byte[] ProcessImageForMock(byte[] hiResolutionRawData)
        {
            if (hiResolutionRawData == null)
            {
                throw new ArgumentNullException(nameof(hiResolutionRawData));
            }

            try
            {
                Image<Bgr, byte> cvImage = null;

                // The decoded bitmap is disposed as soon as its pixels are in cvImage; cvImage
                // itself is disposed by the using statement further down.
                using (var cameraBitmap = BitmapFactory.DecodeByteArray(hiResolutionRawData, 0, hiResolutionRawData.Length))
                {
                    cvImage =  new Image<Bgr, byte>(cameraBitmap);
                }

                using (cvImage)
                using (var outPut = _weedDetector.ProcessFrameForMock(cvImage))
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
