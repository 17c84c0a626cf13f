/*
 * SQLite repository for PushNotificationTopic rows; the traced constructor only passes the context
 * to RepositoryBase, which supplies all operations.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace  BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class PushNotificationTopicRepository : RepositoryBase<PushNotificationTopic>
    {

        [TraceAspect]
        public PushNotificationTopicRepository(IPersistenceContext context): base(context){}
    }
}
