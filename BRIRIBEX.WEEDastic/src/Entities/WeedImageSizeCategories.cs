namespace BRIRIBEX.WEEDastic.Entities
{
    public enum WeedImageSizeCategories
    {
        /// <summary>
        /// Thumbnail and HiRes follow implicitly as 1 and 2.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Thumbnail sized image.
        /// </summary>
        Thumbnail,

        /// <summary>
        /// High-resolution sized image.
        /// </summary>
        HiRes
    }
}
