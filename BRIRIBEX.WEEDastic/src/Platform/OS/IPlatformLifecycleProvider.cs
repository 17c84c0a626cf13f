/*
 * Exposes one call that closes the app.
 */
namespace BRIRIBEX.WEEDastic.Platform.OS
{
    public interface IPlatformLifecycleProvider
    {
        void CloseApp();
    }
}
