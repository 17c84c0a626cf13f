// Stand-in for FFImageLoading.Forms.Droid: the renderer's Init (CachedImage loads its own source in stubs/Libraries).
namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static bool? FastRenderer { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            FastRenderer = enableFastRenderer;
            IsInitialized = true;
        }
    }
}
