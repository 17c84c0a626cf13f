namespace BRIRIBEX.WEEDastic.GeoLocation.Helper
{
    /// <summary>
    /// Describes the available compass directions.
    /// </summary>
    internal enum CoordinateDirection
    {
        /// <summary>
        /// Internal to the geolocation helpers.
        /// </summary>
        North,
        South,
        East,
        West
    }
}
