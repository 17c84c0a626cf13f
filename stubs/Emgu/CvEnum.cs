// Stand-in for Emgu CV (Emgu.CV.CvEnum): the pixel depth and the colour conversion codes the app uses.
namespace Emgu.CV.CvEnum
{
    public enum DepthType
    {
        Cv8U = 0
    }

    public enum ColorConversion
    {
        /// <summary>NV21 (Android camera preview: Y plane, then interleaved V/U at half resolution) to BGR.</summary>
        Yuv2BgrNv21 = 93
    }
}
