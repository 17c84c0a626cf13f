/*
 * Marker hint: the presenter reacts by popping every modal page.
 */
using MvvmCross.Core.ViewModels;

namespace BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross
{
    public class MvxCloseModalAndShowViewModelPresentationHint : MvxPresentationHint
    {
    }
}
