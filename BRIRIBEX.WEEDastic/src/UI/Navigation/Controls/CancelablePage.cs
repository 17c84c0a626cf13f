/*
 * Page type with no added members; it behaves as a plain ContentPage.
 */
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.UI.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Navigation.Controls
{
    public class CancelablePage : ContentPage
    {
    }
}
