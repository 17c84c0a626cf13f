/*
 * SQLite repository for RecognitionResultsData rows; the traced constructor hands the context to
 * RepositoryBase, which performs all locked database calls.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;

namespace  BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    public class RecognitionResultsDataRepository : RepositoryBase<RecognitionResultsData>
    {
        [TraceAspect]
        public RecognitionResultsDataRepository(IPersistenceContext context) : base(context) { }
    }
}
