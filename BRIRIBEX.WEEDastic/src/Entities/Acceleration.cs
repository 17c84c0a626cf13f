namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Represents accelerometer values.
    /// </summary>
    public class Acceleration
    {
        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        public double X { get; set; }
        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        public double Y { get; set; }
        /// <summary>
        /// Gets or sets the z.
        /// </summary>
        /// <value>The z.</value>
        public double Z { get; set; }
    }
}
