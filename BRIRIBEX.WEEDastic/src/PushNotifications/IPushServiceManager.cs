/*
 * Registers the push service through one parameterless call.
 */
namespace BRIRIBEX.WEEDastic.PushNotifications
{
    public interface IPushServiceManager
    {
        void RegisterService();
    }
}
