using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// This attribute is used to flag the enum values that should not be visible to the user.
    /// </summary>
    public class Browsable : Attribute
    {
        /// <summary>
        /// Gets or sets whether the enum value is browsable.
        /// </summary>
        public bool IsBrowsable { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isBrowsable">True if the enum value is browsable, false otherwise.</param>
        public Browsable(bool isBrowsable)
        {
            // A false value marks the enum member to hide from the user.
            IsBrowsable = isBrowsable;
        }
    }
}
