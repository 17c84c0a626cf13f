// Stand-in for the map SDK's Android bitmap helpers (Zenbeto.Utils.BitmapUtils).
namespace Zenbeto.Utils {
    public static class BitmapUtils {
        /// <summary>Copies an Android bitmap's ARGB pixels into an engine RGBA bitmap.</summary>
        public static Zenbeto.Graphics.Bitmap CreateBitmapFromAndroidBitmap(Android.Graphics.Bitmap bitmap) {
            int w = bitmap.Width, h = bitmap.Height;
            var argb = new int[w * h];
            bitmap.GetPixels(argb, 0, w, 0, 0, w, h);
            var rgba = new byte[argb.Length * 4];
            for (int i = 0; i < argb.Length; i++) {
                rgba[4 * i] = (byte)(argb[i] >> 16);
                rgba[4 * i + 1] = (byte)(argb[i] >> 8);
                rgba[4 * i + 2] = (byte)argb[i];
                rgba[4 * i + 3] = (byte)(argb[i] >> 24);
            }
            return new Zenbeto.Graphics.Bitmap(w, h, rgba);
        }
    }
}
