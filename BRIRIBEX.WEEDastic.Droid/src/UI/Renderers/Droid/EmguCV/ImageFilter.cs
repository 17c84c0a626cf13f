using System;
using Emgu.CV;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    /// <summary>
    /// A step of the preview pipeline: reads a BGR frame and writes the frame to show, of the same size.
    /// </summary>
    public abstract class ImageFilter : ICloneable
    {
        public abstract void ProcessData(Mat sourceImage, Mat destImage);

        public abstract object Clone();
    }
}
