namespace BRIRIBEX.WEEDastic.Map.Service
{
    /// <summary>
    /// A position on the map.
    /// </summary>
    public class MapLocation
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
