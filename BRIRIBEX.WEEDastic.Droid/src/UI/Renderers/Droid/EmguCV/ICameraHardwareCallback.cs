/*
 * Declares a callback that receives a rotation given in degrees.
 */
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    public interface ICameraHardwareCallback
    {
        void SetRotation(int degree);
    }
}
