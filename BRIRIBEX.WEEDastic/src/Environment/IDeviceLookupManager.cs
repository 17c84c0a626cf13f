/*
 * Contract mapping a device model identifier to a model name.
 */
namespace BRIRIBEX.WEEDastic.Environment
{
    public interface IDeviceLookupManager
    {
        string GetModelName(string modelId);
    }
}
