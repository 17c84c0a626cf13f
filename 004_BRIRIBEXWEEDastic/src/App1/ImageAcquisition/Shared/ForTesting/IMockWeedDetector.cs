using Emgu.CV;
using Emgu.CV.Structure;

namespace App1.ImageAcquisition.Shared.ForTesting
{
    /// <summary>
    /// Detector used by the test variant, with no evaluation output.
    /// </summary>
    public interface IMockWeedDetector
    {
        Mat ProcessFrameForMock(Image<Bgr, byte> cvImgFrame);
    }
}
