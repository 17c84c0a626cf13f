namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    ///     Enumerates possible weed growing stages.
    /// </summary>
    public enum GrowingStages
    {
        /// <summary>
        ///     Undefined.
        /// </summary>
        [Browsable(false)] Undefined = 0,

        /// <summary>
        ///     Stage #1.
        /// </summary>
        One = 1,

        /// <summary>
        ///     Stage #2.
        /// </summary>
        Two = 2,

        /// <summary>
        ///     Stage #3.
        /// </summary>
        Three = 3
    }
}
