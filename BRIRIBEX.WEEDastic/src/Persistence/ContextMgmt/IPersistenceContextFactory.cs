/*
 * Creates IPersistenceContext instances; each is IDisposable, so callers should dispose it.
 */
namespace BRIRIBEX.WEEDastic.Persistence.ContextMgmt
{
    public interface IPersistenceContextFactory
    {
        IPersistenceContext Create();
    }
}
