/*
 * Asynchronously inserts a DeviceEndpoint request and returns the resulting DeviceEndpoint.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;

namespace BRIRIBEX.WEEDastic.PushNotifications.ServiceClient
{
    public interface IDeviceEndpointInsertClient
    {
        Task<DeviceEndpoint> InsertDeviceEndPoint(DeviceEndpoint request);
    }
}
