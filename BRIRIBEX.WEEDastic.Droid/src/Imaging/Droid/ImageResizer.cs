/*
 * Decodes image bytes into an Android bitmap on a thread-pool task, scales it to fit the given box
 * and re-encodes it as JPEG or PNG.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;

namespace BRIRIBEX.WEEDastic.Imaging.Droid
{
    /// <summary>
    /// Scales an image to fit into a box, keeping its aspect ratio.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        public Task<byte[]> ResizeRawImageAsync(byte[] imageData, int width, int height, bool compressionToJpeg = true)
        {
            if (imageData == null) throw new ArgumentNullException(nameof(imageData));

            return Task.Run(() =>
            {
                using (var original = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length))
                {
                    // DecodeByteArray returns null for bytes it cannot decode.
                    if (original == null) throw new ArgumentException("Image data cannot be decoded.", nameof(imageData));

                    // The smaller ratio makes the image fit both sides: 4000x3000 into 1024x1024
                    // gives 0.256, so 1024x768. Smaller images are enlarged.
                    var scale = Math.Min((float)width / original.Width, (float)height / original.Height);
                    // Each side is at least 1 pixel, so an extreme aspect ratio never yields a
                    // zero size.
                    var targetWidth = Math.Max(1, (int)Math.Round(original.Width * scale));
                    var targetHeight = Math.Max(1, (int)Math.Round(original.Height * scale));

                    using (var resized = Bitmap.CreateScaledBitmap(original, targetWidth, targetHeight, true))
                    using (var stream = new MemoryStream())
                    {
                        resized.Compress(compressionToJpeg ? Bitmap.CompressFormat.Jpeg : Bitmap.CompressFormat.Png, 90, stream);
                        return stream.ToArray();
                    }
                }
            });
        }
    }
}
