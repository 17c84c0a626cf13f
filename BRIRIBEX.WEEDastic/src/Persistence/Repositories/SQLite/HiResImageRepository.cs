/*
 * SQLite repository for HiResImage rows; RepositoryBase supplies every operation and takes the
 * connection from the context.
 */
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class HiResImageRepository : RepositoryBase<HiResImage>
    {
        public HiResImageRepository(IPersistenceContext context) : base(context)
        {
        }
    }
}
