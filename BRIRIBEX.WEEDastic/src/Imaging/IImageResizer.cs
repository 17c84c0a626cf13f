/*
 * Resizes image bytes to a width and height asynchronously; JPEG compression defaults on.
 */
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.Imaging
{
    public interface IImageResizer
    {
        Task<byte[]> ResizeRawImageAsync(byte[] imageData, int width, int height, bool compressionToJpeg = true);
    }
}
