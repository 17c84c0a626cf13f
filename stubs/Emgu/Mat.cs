// Stand-in for Emgu CV (Emgu.CV.Mat): an 8-bit matrix of rows x cols x channels held in a managed array.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.Util;

namespace Emgu.CV
{
    public class Mat : DisposableObject, IInputOutputArray
    {
        private byte[,,] _data;

        public Mat()
        {
        }

        public Mat(int rows, int cols, DepthType type, int channels)
        {
            Create(rows, cols, type, channels);
        }

        internal Mat(byte[,,] data, bool fixedShape)
        {
            _data = data;
            FixedShape = fixedShape;
        }

        /// <summary>An Image's matrix: its shape cannot change, as the image shares it.</summary>
        internal bool FixedShape { get; }

        /// <summary>Pixels as [row, column, channel].</summary>
        internal byte[,,] Data => _data ?? throw new ObjectDisposedException(nameof(Mat));

        /// <summary>The pixels as one row-major span (row, column, channel).</summary>
        internal Span<byte> Span => _data == null
            ? Span<byte>.Empty
            : MemoryMarshal.CreateSpan(ref MemoryMarshal.GetArrayDataReference(_data), _data.Length);

        public int Rows => _data?.GetLength(0) ?? 0;

        public int Cols => _data?.GetLength(1) ?? 0;

        public Size Size => new Size(Cols, Rows);

        public int NumberOfChannels => _data?.GetLength(2) ?? 0;

        public bool IsEmpty => _data == null || _data.Length == 0;

        /// <summary>Allocates the matrix unless it already has this shape (as cv::Mat::create); contents are not kept.</summary>
        public void Create(int rows, int cols, DepthType type, int channels)
        {
            if (type != DepthType.Cv8U)
                throw new NotSupportedException("Only 8-bit unsigned matrices are supported.");
            if (rows < 0 || cols < 0 || channels < 1 || channels > 4)
                throw new ArgumentOutOfRangeException(nameof(channels));
            if (_data != null && Rows == rows && Cols == cols && NumberOfChannels == channels)
                return;
            if (FixedShape)
                throw new InvalidOperationException(
                    $"The image is {Cols}x{Rows}x{NumberOfChannels}; cannot make it {cols}x{rows}x{channels}.");
            _data = new byte[rows, cols, channels];
        }

        public void CopyTo(IOutputArray destination)
        {
            var target = destination.GetOutputArray();
            if (ReferenceEquals(target, this))
                return;
            target.Create(Rows, Cols, DepthType.Cv8U, NumberOfChannels);
            Span.CopyTo(target.Span);
        }

        /// <summary>Copies the pixels (row, column, channel order) in; the array must hold Rows*Cols*channels bytes.</summary>
        public void SetTo<T>(T[] data) where T : struct
        {
            var bytes = data as byte[] ?? throw new NotSupportedException("Only byte data is supported.");
            if (bytes.Length != Span.Length)
                throw new ArgumentException($"Expected {Span.Length} bytes, got {bytes.Length}.", nameof(data));
            bytes.CopyTo(Span);
        }

        /// <summary>A new image with a copy of the pixels; the colour type must have this matrix's channel count.</summary>
        public Image<TColor, TDepth> ToImage<TColor, TDepth>()
            where TColor : struct, IColor
            where TDepth : new()
        {
            var image = new Image<TColor, TDepth>(Cols, Rows);
            if (image.NumberOfChannels != NumberOfChannels)
                throw new NotSupportedException(
                    $"Cannot make a {image.NumberOfChannels}-channel image of a {NumberOfChannels}-channel matrix.");
            Span.CopyTo(image.Mat.Span);
            return image;
        }

        /// <summary>A new Android bitmap (ARGB_8888) of the pixels: BGR, gray or BGRA.</summary>
        public Android.Graphics.Bitmap Bitmap => BitmapConversion.ToBitmap(this);

        Mat IInputArray.GetInputArray() => this;

        Mat IOutputArray.GetOutputArray() => this;

        protected override void DisposeObject()
        {
            _data = null;
        }
    }
}
