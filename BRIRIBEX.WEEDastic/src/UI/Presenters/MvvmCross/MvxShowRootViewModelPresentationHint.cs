/*
 * Marker hint: the presenter resets navigation to the root page and clears modals.
 */
using MvvmCross.Core.ViewModels;

namespace BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross
{
    public class MvxShowRootViewModelPresentationHint : MvxPresentationHint
    {
    }
}
