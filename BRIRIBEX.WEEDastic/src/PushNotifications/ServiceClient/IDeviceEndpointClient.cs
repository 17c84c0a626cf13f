/*
 * Asynchronously fetches a DeviceEndpoint, using a DeviceEndpoint as the request.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;

namespace BRIRIBEX.WEEDastic.PushNotifications.ServiceClient
{
    public interface IDeviceEndpointClient
    {
        Task<DeviceEndpoint> GetDeviceEndPoint(DeviceEndpoint request);
    }
}
