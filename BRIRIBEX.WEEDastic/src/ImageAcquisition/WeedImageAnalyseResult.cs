/*
 * Pairs the quality level of an analysed preview with its result image bytes, both set through the
 * constructor.
 */
namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public class WeedImageAnalyseResult
    {
        public PreviewImageQualityLevels QualityLevel { get; set; }
        public byte[] ResultImage { get; set; }

        public WeedImageAnalyseResult(PreviewImageQualityLevels imageQualityLevel, byte[] resultImage)
        {
            QualityLevel = imageQualityLevel;
            ResultImage = resultImage;
        }
    }
}
