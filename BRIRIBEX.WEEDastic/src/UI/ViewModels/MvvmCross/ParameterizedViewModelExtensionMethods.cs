/*
 * Returns a BaseViewModel typed as IParameterizedViewModel, so callers can reach its explicitly
 * implemented ShowViewModel.
 */
namespace BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross
{
	public static class ParameterizedViewModelExtensionMethods
	{
		public static IParameterizedViewModel AsParameterizedViewModel(this BaseViewModel viewModel)
		{
			return viewModel;
		}
	}
}
