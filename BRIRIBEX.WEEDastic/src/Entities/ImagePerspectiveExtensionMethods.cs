using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     Image perspective extensiom methods.
    /// </summary>
    public static class ImagePerspectiveExtensionMethods
    {
        /// <summary>
        ///     Translates image perspective into string suitable to be used as application wide constant.
        /// </summary>
        /// <param name="perspective">Image perspective ento be translated.</param>
        /// <returns>Translated constant.</returns>
        public static string ToCanonicalName(this ImagePerspectives perspective)
        {
            // Every perspective value other than the three listed throws.
            switch (perspective)
            {
                default:
                    throw new NotSupportedException("Perspective '" + perspective + "' is not supported.");

                case ImagePerspectives.SideView:
                    return "Side View";

                case ImagePerspectives.TopView:
                    return "Top View";

                case ImagePerspectives.Undefined:
                    // Undefined maps to its enum name, "Undefined".
                    return perspective.ToString();
            }
        }
    }
}
