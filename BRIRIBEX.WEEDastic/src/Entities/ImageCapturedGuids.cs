/*
 * Pairs the ids of a captured image record and its high-resolution image.
 */
using System;
namespace BRIRIBEX.WEEDastic.Entities
{
    public struct ImageCapturedGuids
    {
        public Guid ImageGuid;
        public Guid HiResGuid;
    }
}
