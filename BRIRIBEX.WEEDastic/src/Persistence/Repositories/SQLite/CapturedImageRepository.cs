/*
 * SQLite repository for CapturedImage rows; every insert, update, delete and query comes unchanged
 * from RepositoryBase.
 */
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class CapturedImageRepository : RepositoryBase<CapturedImage>
    {
        public CapturedImageRepository(IPersistenceContext context) : base(context)
        {
        }
    }
}
