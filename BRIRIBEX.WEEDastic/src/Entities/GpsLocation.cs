namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// GPS location DTO.
    /// </summary>
    public class GpsLocation
    {
        /// <summary>
        /// Latitude expressed in decmial degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude expressed in decmial degrees.
        /// </summary>
        public double Longitude { get; set; }
    }
}
