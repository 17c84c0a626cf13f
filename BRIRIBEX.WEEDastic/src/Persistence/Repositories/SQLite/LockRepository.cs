/*
 * Shared static lock that RepositoryBase takes around each connection call.
 */
using System.Linq.Expressions;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class LockRepository
    {
        public static readonly object LockObject = new object();
    }
}
