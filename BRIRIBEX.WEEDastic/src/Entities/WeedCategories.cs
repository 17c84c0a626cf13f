namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Enumerates the possible weed categories.
    /// </summary>
    public enum WeedCategories
    {
        /// <summary>
        /// Monocot weed category.
        /// </summary>
        Monocot = 0,

        /// <summary>
        /// Dicot weed category.
        /// </summary>
        Dicot = 1
    }
}
