/*
 * Undefined is -1, so Ok is 0, NotAWeed is 9, and a default-initialized value reads as Ok.
 */
namespace BRIRIBEX.WEEDastic.WeedRecognition.Dtos
{
    public enum WeedRecognitionResultStatusCodes
    {
        Undefined = -1,
        Ok,
        ConnectionClosedOrTimedOut,
        InvalidRequest,
        NotAnImage,
        GeneralError,
        MonocotDetected,
        WeedNotRecognized,
        AccessToWeedDbFailed,
        NoWeedInformationAvailable,
        NotAWeed
    }
}
