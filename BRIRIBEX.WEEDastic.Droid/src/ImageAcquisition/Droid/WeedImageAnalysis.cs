/*
 * Rates the quality of a weed image. The raw bytes are decoded, shrunk to fit within 1152 by 2048
 * pixels, and converted to an Emgu CV BGR image. That image goes to a new WeedDetector, and the
 * detector's integer evaluation is mapped with ToQualityLevel into the result.
 */
using BRIRIBEX.WEEDastic.ImageAcquisition.Droid.Helpers;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared;
using System;
using System.Drawing;
using Android.Graphics;
using Emgu.CV;
using Emgu.CV.Structure;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Droid
{
    internal class WeedImageAnalysis : IWeedImageAnalysis
    {
        const int MaximumImageWidth = 1152;
        const int MaximumImageHeight = 2048;

        /// <summary>
        /// Runs synchronously: continueWith receives the result before the same result is returned.
        /// A null continueWith throws before any decoding starts.
        /// </summary>
        public WeedImageAnalyseResult AnalyseImage(byte[] data, Action<WeedImageAnalyseResult> continueWith)
        {
            if (continueWith == null)
            {
                throw new ArgumentNullException(nameof(continueWith), "ContinueWith action must not be NULL");
            }

            var result = AnalyseImage(data);

            continueWith(result);

            return result;
        }

        public WeedImageAnalyseResult AnalyseImage(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Data must not be NULL.");
            }

            var detector = new WeedDetector();

            Image<Bgr, byte> cvImage = null;
            int evaluation;

            using (var bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length))
            {
                using (var resizedBitmap = GetResizedBitmap(bitmap))
                {
                    cvImage = new Image<Bgr, byte>(resizedBitmap);
                }
            }

            // The false flag requests no cropping, and only the integer evaluation is used; the
            // returned Mat is disposed.
            using (cvImage)
            {
                detector.ProcessFrame(cvImage, out evaluation, false).Dispose();
            }

            return new WeedImageAnalyseResult(evaluation.ToQualityLevel(), null);
        }

        /// <summary>
        /// Scales by the smaller of the width and height ratios, which keeps the aspect ratio. For
        /// a 4000x3000 image the ratios are 0.288 and about 0.683, so the output is 1152x864. When
        /// both ratios are at least 1, the bitmap is returned as it is and is never enlarged.
        /// </summary>
        Bitmap GetResizedBitmap(Bitmap bmp)
        {
            var maxSize = new Size(MaximumImageWidth, MaximumImageHeight);
            var scaleWidth = (float)maxSize.Width / bmp.Width;
            var scaleHeight = (float)maxSize.Height / bmp.Height;
            var scale = Math.Min(scaleWidth, scaleHeight);

            if (scale >= 1)
            {
                return bmp;
            }

            var matrix = new Matrix();

            matrix.PostScale(scale, scale);

            var resizedBitmap = Bitmap.CreateBitmap(bmp, 0, 0, bmp.Width, bmp.Height, matrix, false);
            // The source bitmap is recycled here, and the caller's using statement then disposes
            // this recycled bitmap.
            bmp.Recycle();

            return resizedBitmap;
        }
    }
}
