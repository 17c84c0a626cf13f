using System;
using System.Linq.Expressions;

namespace BRIRIBEX.WEEDastic.Entities.SpecificationFilters
{
    /// <summary>
    /// Selects the <see cref="HiResImage"/> with a given id; usable wherever a predicate is
    /// expected.
    /// </summary>
    public class HiResImageByIdFilter
    {
        private readonly Guid _id;

        public HiResImageByIdFilter(Guid id)
        {
            _id = id;
        }

        public static implicit operator Expression<Func<HiResImage, bool>>(HiResImageByIdFilter filter)
        {
            var id = filter._id;
            return image => image.Id == id;
        }
    }
}
