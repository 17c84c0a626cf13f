// Stand-in for FFImageLoading.Forms.Droid: the renderer's Init, with nothing to set up (CachedImage loads its own
// source in stubs/Libraries).
namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
