namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     Enumerates possible image perspectives.
    /// </summary>
    public enum ImagePerspectives
    {
        /// <summary>
        ///     Undefined.
        /// </summary>
        [Browsable(false)] Undefined = 0,

        /// <summary>
        ///     Perspective of the LC60 sensor.
        /// </summary>
        SideView = 1,

        /// <summary>
        ///     General perspective.
        /// </summary>
        TopView = 2
    }
}
