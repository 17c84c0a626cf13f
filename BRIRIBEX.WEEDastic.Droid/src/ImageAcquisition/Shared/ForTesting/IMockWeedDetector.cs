/*
 * Declares a detector for mock runs that turns an Emgu CV frame into a Mat.
 */
using Emgu.CV;
using Emgu.CV.Structure;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Shared.ForTesting
{
    public interface IMockWeedDetector
    {
        Mat ProcessFrameForMock(Image<Bgr, byte> cvImgFrame);
    }
}
