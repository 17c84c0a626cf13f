/*
 * Contract that turns raw high-resolution image bytes into processed bytes for mock use.
 */
namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public interface IMockWeedImagePostProcessing
    {
        byte[] ProcessImageForMock(byte[] hiResolutionRawData);
    }
}
