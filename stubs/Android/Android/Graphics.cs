// Stand-in for Android.Graphics and Android.Graphics.Drawables: bitmaps with real pixels (SkiaSharp), Matrix, Color,
// Rect, Typeface, Paint and the drawables the app builds.
using System;
using System.Collections.Generic;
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

        public int Width => Pixels?.Width ?? 0;

        public int Height => Pixels?.Height ?? 0;

        public bool IsRecycled => Pixels == null;

        public Config GetConfig() => Pixels.ColorType == SKColorType.Rgb565 ? Config.Rgb565 : Config.Argb8888;

        public static Bitmap CreateBitmap(int width, int height, Config config) =>
            new Bitmap(new SKBitmap(new SKImageInfo(width, height, config.ColorType, config == Config.Rgb565 ? SKAlphaType.Opaque : SKAlphaType.Premul)));

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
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
            public static readonly CompressFormat Webp = new CompressFormat(SKEncodedImageFormat.Webp);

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

        public bool PostRotate(float degrees)
        {
            Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }

        public bool PostTranslate(float dx, float dy)
        {
            Value = Value.PostConcat(SKMatrix.CreateTranslation(dx, dy));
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

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0);

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        public string FamilyName { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
        public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;

        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("sans-serif", TypefaceStyle.Bold);

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName ?? "sans-serif", style);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.FamilyName ?? "sans-serif", style);

        public override string ToString() => FamilyName + (Style == TypefaceStyle.Normal ? "" : " " + Style);
    }

    /// <summary>The phone has no fonts here, so text is measured with average glyph metrics of the text size.</summary>
    public class Paint : Java.Lang.Object
    {
        public float TextSize { get; set; } = 14 * Stubs.Android.DeviceSettings.Density;

        public Typeface Typeface { get; set; } = Typeface.Default;

        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public void GetTextBounds(string text, int start, int end, Rect bounds) =>
            bounds.Set(0, (int)-Math.Ceiling(TextSize * 0.75f), (int)Math.Ceiling(MeasureText(text.Substring(start, end - start))), (int)Math.Ceiling(TextSize * 0.25f));
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; } = new Rect();

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds.Set(left, top, right, bottom);
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Android.Content.Res.Resources resources, Bitmap bitmap) : this(bitmap)
        {
        }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ScaleDrawable : Drawable
    {
        public ScaleDrawable(Drawable drawable, GravityFlags gravity, float scaleWidth, float scaleHeight)
        {
            Drawable = drawable;
            Gravity = gravity;
            ScaleWidth = scaleWidth;
            ScaleHeight = scaleHeight;
        }

        public Drawable Drawable { get; }
        public GravityFlags Gravity { get; }
        public float ScaleWidth { get; }
        public float ScaleHeight { get; }
    }

    public class StateListDrawable : Drawable
    {
        private readonly List<(int[] States, Drawable Drawable)> _states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => _states.Add((stateSet, drawable));

        public IReadOnlyList<(int[] States, Drawable Drawable)> States => _states;

        /// <summary>The first entry all of whose states are in the given set, as Android picks it.</summary>
        public Drawable Pick(params int[] currentStates)
        {
            foreach (var entry in _states)
            {
                if (Array.TrueForAll(entry.States, s => Array.IndexOf(currentStates, s) >= 0))
                    return entry.Drawable;
            }

            return null;
        }
    }
}
