/*
 * Creates the native preview control, accepts a write-only renderer, and starts and stops the
 * preview asynchronously.
 */
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.UI.Renderers
{
    public interface IPreviewProvider<TNativeElement> where TNativeElement : class
    {
        ICameraViewRenderer<TNativeElement> Renderer { set; }

        TNativeElement InitializeNativeControl();
        Task StartPreviewAsync();
        Task StopPreviewAsync();
    }
}
