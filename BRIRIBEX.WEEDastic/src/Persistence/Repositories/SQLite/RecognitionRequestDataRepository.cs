/*
 * SQLite repository for RecognitionRequestData rows, with a traced constructor forwarding the
 * context; all data access is inherited from RepositoryBase.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace  BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class RecognitionRequestDataRepository : RepositoryBase<RecognitionRequestData>
    {

        [TraceAspect]
        public RecognitionRequestDataRepository(IPersistenceContext context) : base(context) { }
    }
}
