/*
 * Five navigation modes, FromStack (0) through ClosePageBeforShow (4).
 */
namespace BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross
{
    public enum WellknownNavigationModes
    {
        FromStack,
        ClearStack,
        Modal,
        ClearModalStack,
        ClosePageBeforShow
    }
}
