/*
 * Shows a TViewModel initialized with a TInit parameter; close defaults to false.
 */
namespace BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross
{
    public interface IParameterizedViewModel
    {
        bool ShowViewModel<TViewModel, TInit>(TInit parameter, bool close = false)
            where TViewModel : BaseViewModel<TInit>;
    }
}
