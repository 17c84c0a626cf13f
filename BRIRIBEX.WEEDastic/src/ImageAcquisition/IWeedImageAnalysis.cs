/*
 * Contract analysing image bytes; it returns a result and also takes a continuation for one.
 */
using System;

namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public interface IWeedImageAnalysis
    {
        WeedImageAnalyseResult AnalyseImage(byte[] data, Action<WeedImageAnalyseResult> continueWith);
    }
}
