// Stand-in for Emgu CV (Emgu.CV.Image<TColor, TDepth>): an 8-bit image over a Mat it shares, built from an
// Android bitmap.
using System;
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.Util;

namespace Emgu.CV
{
    public class Image<TColor, TDepth> : DisposableObject, IInputOutputArray
        where TColor : struct, IColor
        where TDepth : new()
    {
        private readonly Mat _mat;

        public Image(int width, int height)
        {
            if (typeof(TDepth) != typeof(byte))
                throw new NotSupportedException("Only byte images are supported.");
            _mat = new Mat(new byte[height, width, default(TColor).Dimension], true);
        }

        public Image(Size size) : this(size.Width, size.Height)
        {
        }

        /// <summary>Copies the bitmap's pixels; the bitmap may be disposed afterwards.</summary>
        public Image(Android.Graphics.Bitmap bitmap) : this(bitmap.Width, bitmap.Height)
        {
            BitmapConversion.FromBitmap(bitmap, _mat);
        }

        public int Width => _mat.Cols;

        public int Height => _mat.Rows;

        public Size Size => _mat.Size;

        public int NumberOfChannels => _mat.NumberOfChannels;

        /// <summary>The image's matrix; writing to it changes the image.</summary>
        public Mat Mat => _mat;

        /// <summary>The pixels as [row, column, channel], shared with the image.</summary>
        public TDepth[,,] Data => (TDepth[,,])(object)_mat.Data;

        Mat IInputArray.GetInputArray() => _mat;

        Mat IOutputArray.GetOutputArray() => _mat;

        protected override void DisposeObject() => _mat.Dispose();
    }
}
