/*
 * Declares a detector that returns a processed Mat and an integer evaluation, with optional
 * cropping.
 */
using Emgu.CV;
using Emgu.CV.Structure;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Shared
{
    public interface IWeedDetector
    {
        Mat ProcessFrame(Image<Bgr, byte> cvImgFrame, out int iResValue, bool cropImage);
    }
}
