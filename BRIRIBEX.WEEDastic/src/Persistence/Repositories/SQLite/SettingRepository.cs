/*
 * SQLite repository for Setting rows; its traced constructor passes the context on, and
 * RepositoryBase supplies every operation.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class SettingRepository : RepositoryBase<Setting>
    {
        [TraceAspect]
        public SettingRepository(IPersistenceContext context) : base(context) { }
    }
}
