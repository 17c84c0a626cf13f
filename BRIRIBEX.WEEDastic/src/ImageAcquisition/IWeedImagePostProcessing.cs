/*
 * Maps raw high-resolution image bytes to processed image bytes.
 */
namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public interface IWeedImagePostProcessing
    {
        byte[] PostProcessImage(byte[] hiResolutionRawData);
    }
}
