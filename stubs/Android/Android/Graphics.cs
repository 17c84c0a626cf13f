// Stand-in for Android.Graphics and Android.Graphics.Drawables: bitmaps with real pixels (SkiaSharp), Matrix, Color,
// Rect, Typeface, Paint and the drawables the app builds (only a bitmap's and a scale drawable's content is read back).
using System;
using System.IO;
using System.Runtime.InteropServices;
using Android.Views;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        /// <summary>The pixels (Bgra8888 for Argb8888, Rgb565 for Rgb565).</summary>
        public SKBitmap Pixels { get; private set; }

        /// <summary>
        /// This gives 0 after Recycle; Android's Bitmap still reports its old width and height
        /// then, and logs a warning.
        /// </summary>
        public int Width => Pixels?.Width ?? 0;

        public int Height => Pixels?.Height ?? 0;

        public static Bitmap CreateBitmap(int width, int height, Config config) =>
            new Bitmap(new SKBitmap(new SKImageInfo(width, height, config.ColorType, config == Config.Rgb565 ? SKAlphaType.Opaque : SKAlphaType.Premul)));

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // This stub does not check that the area lies inside the source, and it always makes a
            // new bitmap; Android throws IllegalArgumentException for an area outside the source,
            // and it returns the source itself for an immutable bitmap when the area is the whole
            // bitmap and there is no transform.
            var matrix = m?.Value ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap(Math.Max(1, (int)Math.Round(bounds.Width)), Math.Max(1, (int)Math.Round(bounds.Height)), source.Pixels.ColorType, source.Pixels.AlphaType);
            using (var canvas = new SKCanvas(result))
            using (var paint = new SKPaint())
            {
                canvas.SetMatrix(SKMatrix.CreateTranslation(-bounds.Left, -bounds.Top).PreConcat(matrix));
                using (var image = SKImage.FromBitmap(source.Pixels))
                    canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height),
                        filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default, paint);
            }

            return new Bitmap(result);
        }

        public static Bitmap CreateScaledBitmap(Bitmap source, int width, int height, bool filter)
        {
            var m = new Matrix();
            m.PostScale((float)width / source.Width, (float)height / source.Height);
            return CreateBitmap(source, 0, 0, source.Width, source.Height, m, filter);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = Pixels.Encode(format.Format, quality))
            {
                if (data == null)
                    return false;
                data.SaveTo(stream);
                return true;
            }
        }

        public int GetPixel(int x, int y) => (int)(uint)Pixels.GetPixel(x, y);

        public void SetPixel(int x, int y, int color) => Pixels.SetPixel(x, y, new SKColor((uint)color));

        /// <summary>ARGB pixels of the area, row by row into pixels from offset, stride ints apart.</summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                if (Pixels.ColorType == SKColorType.Bgra8888 && Pixels.AlphaType != SKAlphaType.Premul)
                {
                    Marshal.Copy(Pixels.GetPixels() + (y + row) * Pixels.RowBytes + x * 4, pixels, offset + row * stride, width);
                    continue;
                }

                for (var col = 0; col < width; col++)
                    pixels[offset + row * stride + col] = GetPixel(x + col, y + row);
            }
        }

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                for (var col = 0; col < width; col++)
                    SetPixel(x + col, y + row, pixels[offset + row * stride + col]);
            }
        }

        public void Recycle()
        {
            Pixels?.Dispose();
            Pixels = null;
        }

        protected override void Dispose(bool disposing) => Recycle();

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config(SKColorType.Bgra8888);
            public static readonly Config Rgb565 = new Config(SKColorType.Rgb565);

            private Config(SKColorType colorType)
            {
                ColorType = colorType;
            }

            internal SKColorType ColorType { get; }
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);

            private CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            internal SKEncodedImageFormat Format { get; }
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the bytes are no image.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using (var stream = new MemoryStream(data, offset, length))
                return DecodeStream(stream);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            var decoded = SKBitmap.Decode(stream);
            if (decoded == null)
                return null;
            if (decoded.ColorType == SKColorType.Bgra8888)
                return new Bitmap(decoded);
            var converted = decoded.Copy(SKColorType.Bgra8888);
            decoded.Dispose();
            return new Bitmap(converted);
        }

        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName))
                return null;
            using (var stream = File.OpenRead(pathName))
                return DecodeStream(stream);
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public bool PostScale(float sx, float sy)
        {
            Value = Value.PostConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }
    }

    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);
        }

        public static Color Black => new Color(0, 0, 0);
        public static Color Transparent => new Color(0);

        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    /// <summary>Only its width is read back.</summary>
    public class Rect : Java.Lang.Object
    {
        public int Left, Right;

        /// <summary>
        /// Top and bottom are dropped; Android's Rect keeps all four sides.
        /// </summary>
        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Right = right;
        }

        public int Width() => Right - Left;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    /// <summary>The phone has no fonts here, and no one reads a typeface back.</summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();
    }

    /// <summary>The phone has no fonts here, so text is measured with average glyph metrics of the text size.</summary>
    public class Paint : Java.Lang.Object
    {
        /// <summary>
        /// Text size starts at 14 pixels times the density; Android's Paint starts at 12 pixels,
        /// whatever the density.
        /// </summary>
        public float TextSize { get; set; } = 14 * Stubs.Android.DeviceSettings.Density;

        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public void GetTextBounds(string text, int start, int end, Rect bounds) =>
            bounds.Set(0, (int)-Math.Ceiling(TextSize * 0.75f), (int)Math.Ceiling(MeasureText(text.Substring(start, end - start))), (int)Math.Ceiling(TextSize * 0.25f));
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>Nothing is drawn here, so bounds and states are not kept.</summary>
    public abstract class Drawable : Java.Lang.Object
    {
        public void SetBounds(int left, int top, int right, int bottom)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// The color is dropped here; Android's ColorDrawable keeps it and draws it.
        /// </summary>
        public ColorDrawable(Color color)
        {
        }
    }

    public class ScaleDrawable : Drawable
    {
        public ScaleDrawable(Drawable drawable, GravityFlags gravity, float scaleWidth, float scaleHeight)
        {
            Drawable = drawable;
        }

        public Drawable Drawable { get; }
    }

    public class StateListDrawable : Drawable
    {
        public void AddState(int[] stateSet, Drawable drawable)
        {
        }
    }
}
