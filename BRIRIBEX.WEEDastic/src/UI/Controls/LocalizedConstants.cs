/*
 * Each property resolves the localization manager from the MvvmCross container on every read and
 * returns the text for its key, so the container must be set up before the first read.
 */
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using MvvmCross.Platform;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    /// <summary>
    /// Translated texts for use through x:Static in XAML.
    /// </summary>
    public static class LocalizedConstants
    {
        public static string OftenMostSelected => Translate("OftenMostSelected");

        public static string CouldNotRecognize => Translate("CouldNotRecognize");

        public static string Weed => Translate("Weed");

        public static string MakeAnotherPhoto => Translate("MakeAnotherPhoto");

        private static string Translate(string key)
        {
            return Mvx.Resolve<ILocalizationManager>().GetLocalizedString(key);
        }
    }
}
