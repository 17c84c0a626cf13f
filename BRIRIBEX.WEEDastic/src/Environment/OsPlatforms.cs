namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Describes the platforms the app is allowed to run on.
    /// </summary>
    public enum OsPlatforms
    {
        /// <summary>
        /// Android platform.
        /// </summary>
        Android,

        /// <summary>
        /// iOS platform.
        /// </summary>
        iOS,

        /// <summary>
        /// Other platform - should not be used in production code.
        /// </summary>
        Other,

        /// <summary>
        /// Windows platform.
        /// </summary>
        Windows,

        /// <summary>
        /// Windows phone platform.
        /// </summary>
        WinPhone,
    }
}
