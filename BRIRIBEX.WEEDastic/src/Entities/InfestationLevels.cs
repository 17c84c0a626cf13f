namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     Enumerates possible weed infestation levels.
    /// </summary>
    public enum InfestationLevels
    {
        /// <summary>
        ///     Undefined.
        /// </summary>
        [Browsable(false)] Undefined = 0,

        /// <summary>
        ///     Low surface.
        /// </summary>
        Low = 1,

        /// <summary>
        ///     Medium surface.
        /// </summary>
        Medium = 2,

        /// <summary>
        ///     High surface.
        /// </summary>
        High = 3
    }
}
