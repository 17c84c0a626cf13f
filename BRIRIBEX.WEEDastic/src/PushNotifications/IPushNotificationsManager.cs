/*
 * Initializes push notifications, turns a registration token into a DeviceEndpoint, and
 * resubscribes notifications asynchronously.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    public interface IPushNotificationsManager
    {
        void InitializePushNotifications();
        Task<DeviceEndpoint> OnRegistrationsSucceed(string token);
        Task ResubscribeNotifications();
    }
}
