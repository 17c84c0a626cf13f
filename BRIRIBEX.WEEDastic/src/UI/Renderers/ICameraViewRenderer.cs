/*
 * Camera view contract with a native control, preview start and stop, a ready flag and photo
 * capture.
 */
namespace BRIRIBEX.WEEDastic.UI.Renderers
{
    public interface ICameraViewRenderer<out TNativeElement> where TNativeElement : class
    {
        TNativeElement Control { get; }
        void StopPreview();
        void StartPreview();

        bool IsReadyToCapture { get; }

        void CapturePhoto();
    }
}
