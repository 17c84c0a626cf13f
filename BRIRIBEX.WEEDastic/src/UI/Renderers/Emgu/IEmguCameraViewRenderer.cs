/*
 * Camera renderer that also processes one image frame, optionally cropping, returning a result
 * plus an int through an out parameter.
 */
namespace BRIRIBEX.WEEDastic.UI.Renderers.Emgu
{
    public interface IEmguCameraViewRenderer<out TNativeElement, in TImage, out TResult> : ICameraViewRenderer<TNativeElement>
        where TNativeElement : class
        where TImage : class
        where TResult : class
    {
        TResult ProcessFrame(TImage cvImgFrame, out int iResValue, bool cropImage);
    }
}
