/*
 * SQLite repository for PushNotificationsData rows; its traced constructor forwards the context,
 * and RepositoryBase provides every insert, update, delete and query.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace  BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class PushNotificationsDataRepository : RepositoryBase<PushNotificationsData>
    {
        [TraceAspect]
        public PushNotificationsDataRepository(IPersistenceContext context) : base(context) { }
    }
}
