namespace BRIRIBEX.WEEDastic.Map.Service
{
    /// <summary>
    /// An offline map package, e.g. Id "DE-BY" named "Europe/Germany/Bavaria".
    /// </summary>
    public class MapRegion
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int Version { get; set; }

        /// <summary>
        /// Size in MB.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// The last part of the name, e.g. "Bavaria" for "Europe/Germany/Bavaria".
        /// </summary>
        public string GetCountryName()
        {
            if (string.IsNullOrEmpty(Name)) return Id;

            return Name.Substring(Name.LastIndexOf('/') + 1);
        }
    }
}
