/*
 * Contract for registering a camera and later retrieving it with a try pattern.
 */
namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public interface ICameraRegistry
    {
        void RegisterCamera(ICamera camera);
        bool TryGetCamera(out ICamera camera);
    }
}
