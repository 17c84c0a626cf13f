/*
 * Gives the shared persistence context its Android SQLite connection, opened on the database path
 * the base class reports.
 */
namespace BRIRIBEX.WEEDastic.Persistence.ContextMgmt.SQLite.Droid
{
    using Autofac;
    using global::SQLite;
    using BRIRIBEX.WEEDastic.IO;

    public class PersistenceContext : PersistenceContextBase
    {
        public PersistenceContext(IComponentContext componentContext, IFileManager fileManager) : base(componentContext, fileManager)
        {
        }

        protected override SQLiteConnection CreateNewConnection()
        {
            // True stores DateTime values as ticks.
            return new SQLiteConnection(this.GetDatabasePath(), true);
        }
    }
}
