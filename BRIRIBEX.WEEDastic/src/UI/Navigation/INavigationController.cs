/*
 * Reports through one read-only flag whether back navigation is possible.
 */
namespace BRIRIBEX.WEEDastic.UI.Navigation
{
    public interface INavigationController
    {
        bool CanNavigateBack { get; }
    }
}
