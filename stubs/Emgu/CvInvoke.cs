// Stand-in for Emgu CV (Emgu.CV.CvInvoke): the colour conversion the camera preview needs, with OpenCV's arithmetic.
using System;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        /// <summary>
        /// Converts src into dst (reallocated to the result's shape unless dst is an image, which must have it).
        /// Yuv2BgrNv21: src is one channel, height*3/2 rows (Y rows, then V/U pairs for each two rows).
        /// </summary>
        public static void CvtColor(IInputArray src, IOutputArray dst, ColorConversion code)
        {
            if (code != ColorConversion.Yuv2BgrNv21)
                throw new NotSupportedException("Colour conversion " + code + " is not supported.");
            var yuv = src.GetInputArray();
            if (yuv.NumberOfChannels != 1 || yuv.Rows % 3 != 0 || yuv.Cols % 2 != 0)
                throw new ArgumentException("NV21 input must be one channel, width even and height*3/2 rows.", nameof(src));
            int width = yuv.Cols, height = yuv.Rows * 2 / 3;
            var target = dst.GetOutputArray();
            target.Create(height, width, DepthType.Cv8U, 3);
            Nv21ToBgr(yuv.Span, target.Span, width, height);
        }

        // OpenCV's fixed-point ITU-R BT.601 coefficients (20-bit shift) for YUV 4:2:0 to RGB.
        private const int Shift = 20, Cy = 1220542;
        private const int CUB = 2116026, CUG = -409993, CVG = -852492, CVR = 1673527;

        private static void Nv21ToBgr(ReadOnlySpan<byte> yuv, Span<byte> bgr, int width, int height)
        {
            var chroma = width * height;
            for (var y = 0; y < height; y++)
            {
                var uvRow = chroma + (y >> 1) * width;
                for (var x = 0; x < width; x++)
                {
                    var uv = uvRow + (x & ~1);
                    int v = yuv[uv] - 128, u = yuv[uv + 1] - 128;
                    var luma = Math.Max(0, yuv[y * width + x] - 16) * Cy;
                    var o = (y * width + x) * 3;
                    bgr[o] = Saturate(luma + CUB * u);
                    bgr[o + 1] = Saturate(luma + CVG * v + CUG * u);
                    bgr[o + 2] = Saturate(luma + CVR * v);
                }
            }
        }

        private static byte Saturate(int value)
        {
            value = (value + (1 << (Shift - 1))) >> Shift;
            return (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
        }
    }
}
