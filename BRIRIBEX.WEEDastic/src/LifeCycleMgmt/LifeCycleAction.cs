/*
 * Two lifecycle transitions: Suspending (0) and Resuming (1).
 */
namespace BRIRIBEX.WEEDastic.LifeCycleMgmt
{
    public enum LifeCycleAction
    {
        Suspending,
        Resuming
    }
}
