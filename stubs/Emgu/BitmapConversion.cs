// Stand-in for Emgu CV (its Android bitmap support): pixels between a Mat and an Android bitmap, through the bitmap's
// ARGB GetPixels/SetPixels (rows of an opaque ARGB_8888 bitmap are written straight into the stand-in's pixels).
using System;
using System.Runtime.InteropServices;
using Android.Graphics;
using SkiaSharp;

namespace Emgu.CV
{
    internal static class BitmapConversion
    {
        /// <summary>Fills the matrix (gray, BGR or BGRA; the bitmap's size) from the bitmap.</summary>
        public static void FromBitmap(Bitmap bitmap, Mat target)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            int width = bitmap.Width, height = bitmap.Height, channels = target.NumberOfChannels;
            var row = new int[width];
            var pixels = target.Span;
            var i = 0;
            for (var y = 0; y < height; y++)
            {
                bitmap.GetPixels(row, 0, width, 0, y, width, 1);
                foreach (var argb in row)
                {
                    int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
                    if (channels == 1)
                    {
                        // As cv::cvtColor BGR2GRAY: 0.299 R + 0.587 G + 0.114 B.
                        pixels[i++] = (byte)((r * 4899 + g * 9617 + b * 1868 + 8192) >> 14);
                        continue;
                    }

                    pixels[i++] = (byte)b;
                    pixels[i++] = (byte)g;
                    pixels[i++] = (byte)r;
                    if (channels == 4)
                        pixels[i++] = (byte)(argb >> 24);
                }
            }
        }

        public static Bitmap ToBitmap(Mat source)
        {
            int width = source.Cols, height = source.Rows, channels = source.NumberOfChannels;
            if (source.IsEmpty)
                throw new InvalidOperationException("The matrix is empty.");
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            // Bgra8888 keeps an int's ARGB bytes in memory order; all pixels are opaque, so premultiplying changes none.
            var target = bitmap.Pixels;
            var direct = target.ColorType == SKColorType.Bgra8888 && BitConverter.IsLittleEndian && channels != 4;
            var row = new int[width];
            ReadOnlySpan<byte> pixels = source.Span;
            var i = 0;
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    int b, g, r, a = 0xFF;
                    if (channels == 1)
                    {
                        b = g = r = pixels[i++];
                    }
                    else
                    {
                        b = pixels[i++];
                        g = pixels[i++];
                        r = pixels[i++];
                        if (channels == 4)
                            a = pixels[i++];
                    }

                    row[x] = a << 24 | r << 16 | g << 8 | b;
                }

                if (direct)
                    Marshal.Copy(row, 0, target.GetPixels() + y * target.RowBytes, width);
                else
                    bitmap.SetPixels(row, 0, width, 0, y, width, 1);
            }

            if (direct)
                target.NotifyPixelsChanged();
            return bitmap;
        }
    }
}
