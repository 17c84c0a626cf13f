/*
 * Weed appearance entry with an id, description text and image bytes.
 */
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class WeedAppearance
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public byte[] Image { get; set; }
    }
}
