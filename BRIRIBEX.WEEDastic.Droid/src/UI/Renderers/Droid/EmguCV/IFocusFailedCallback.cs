/*
 * Declares a callback that is invoked when camera focusing fails.
 */
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    public interface IFocusFailedCallback
    {
        void OnFocusFailed();
    }
}
