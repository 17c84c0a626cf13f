/*
 * Shows MvvmCross view model requests as Xamarin.Forms pages inside one NavigationPage held as the
 * app's MainPage. Show reads mode keys from a request's PresentationValues to replace the top
 * page, pop back to an existing page, clear stacks, or push a new page. Views are found by turning
 * the view model type name into a view type name in the same assembly. ChangePresentation handles
 * close, reset-to-root and close-modals hints on that NavigationPage. Until TryShowPage creates
 * the NavigationPage, the hint and pop paths do nothing, and each change ends by clearing
 * IsNavigating on stacked view models.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MobiliTips.MvxPlugins.MvxForms;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross
{
    public abstract class MvxFormsBaseViewPresenter : IMvxViewPresenter
    {
        public readonly MvxFormsApp MvxFormsApp;

        /// <summary>
        /// Replaces "ViewModel" in a view model type name to form the view type name.
        /// </summary>
        private readonly string _viewSuffix;
        private readonly ILocalizationManager _localizationManager;

        /// <summary>
        /// Takes the localization manager from the Mvx container, so that service must be
        /// registered before this presenter is built.
        /// </summary>
        protected MvxFormsBaseViewPresenter(MvxFormsApp mvxFormsApp, string viewSuffix = "View")
            : this(mvxFormsApp, Mvx.Resolve<ILocalizationManager>(), viewSuffix)
        {}

        protected MvxFormsBaseViewPresenter([NotNull] MvxFormsApp mvxFormsApp, [NotNull] ILocalizationManager localizationManager, string viewSuffix = "View")
        {
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));

            MvxFormsApp = mvxFormsApp;
            _localizationManager = localizationManager;
            _viewSuffix = viewSuffix;
        }

        /// <summary>
        /// Connects the void interface member to the awaitable overload below, so subclasses
        /// override only the Task version.
        /// </summary>
        async void IMvxViewPresenter.ChangePresentation(MvxPresentationHint hint)
        {
            await ChangePresentation(hint);
        }

        public virtual async Task ChangePresentation(MvxPresentationHint hint)
        {
            var navigationPage = MvxFormsApp.MainPage as NavigationPage;
            if (navigationPage == null)
            {
                Trace.TraceWarning("MvxFormsViewPresenter:ChangePresentation()", "navigationPage not found!");
                return;
            }

            var closeHintToViewModel = hint as MvxClosePresentationHint;
            if (closeHintToViewModel != null)
            {
                //close case from CloseCommand()
                if ((navigationPage.CurrentPage.BindingContext as IMvxViewModel) != closeHintToViewModel.ViewModelToClose)
                {
                    // The page to close is not on top of the navigation stack, so only the topmost
                    // modal page is checked and popped if it is bound to that view model.
                    var last = navigationPage.Navigation.ModalStack.LastOrDefault();
                    if (last != null && (last.BindingContext as IMvxViewModel) == closeHintToViewModel.ViewModelToClose)
                    {
                        await navigationPage.Navigation.PopModalAsync();
                    }
                    UpdateIsNavigating();

                    return;
                }

                // Pops the closed page, then keeps popping pages whose BaseViewModel has
                // KeepInNavigationStack false. It stops at the root, at a page without a
                // BaseViewModel, or at a page to keep. Example: with [Main, A (not kept), B] and B
                // closed, B is popped, then A, leaving Main.
                await navigationPage.PopAsync();

                while (navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    var currentPage = navigationPage.CurrentPage;
                    if (currentPage == null || !(currentPage.BindingContext is BaseViewModel) || ((BaseViewModel) currentPage.BindingContext).KeepInNavigationStack)
                        break;

                    await navigationPage.PopAsync();
                }
            }

            if (hint is MvxShowRootViewModelPresentationHint)
            {
                // Modal pages are cleared first so the reset acts on the navigation stack beneath
                // them.
                await PopModalStackAsync(navigationPage);

                if (Device.OS == TargetPlatform.Windows)
                {
                    while (navigationPage.Navigation.NavigationStack.Count > 1) //MainPage is root and must not be popped, because it will destroy the MainPage and open a new one
                    {
                        await navigationPage.PopAsync();
                    }
                }
                else
                {
                    await navigationPage.PopToRootAsync();
                }
            }
            
            if(hint is MvxCloseModalAndShowViewModelPresentationHint)
            {
                await PopModalStackAsync(navigationPage);
            }

            UpdateIsNavigating();
        }

        private async Task PopModalStackAsync(NavigationPage navigationPage)
        {
            while (navigationPage.Navigation.ModalStack.Count > 0)
            {
                await navigationPage.Navigation.PopModalAsync();
            }
        }

        public void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint
        {
        }

        /// <summary>
        /// Order matters: ClosePageBeforShow and FromStack end the request early. ClearStack and
        /// ClearModalStack may both apply and then fall through to pushing the page. Example:
        /// ClearStack plus Modal resets to root, pops modals, then pushes the new page modally.
        /// </summary>
        public virtual async void Show(MvxViewModelRequest request)
        {
            if (request?.PresentationValues != null)
            {
                if (request.PresentationValues.ContainsKey(WellknownNavigationModes.ClosePageBeforShow.ToString()))
                {
                    await TryPopPageAndShow(request);

                    return;
                }
                if (request.PresentationValues.ContainsKey(WellknownNavigationModes.FromStack.ToString()))
                {
                    await TryPopToPage(request);

                    return;
                }
                if (request.PresentationValues.ContainsKey(WellknownNavigationModes.ClearStack.ToString()))
                {
                    await ChangePresentation(new MvxShowRootViewModelPresentationHint());
                }
                if (request.PresentationValues.ContainsKey(WellknownNavigationModes.ClearModalStack.ToString()))
                {
                    await ChangePresentation(new MvxCloseModalAndShowViewModelPresentationHint());
                }
            }

            if (await TryShowPage(request)) return;

            // Reached only when TryShowPage reports it could not show a page.
            Mvx.Error("Skipping request for {0}", request.ViewModelType.Name);
        }

        private async Task TryPopPageAndShow(MvxViewModelRequest request)
        {
            var navigationPage = MvxFormsApp.MainPage as NavigationPage;
            if (navigationPage == null || navigationPage.Navigation == null) return;

            var name = request.ViewModelType.Name;
            // Example: "SettingsViewModel" with suffix "View" gives "SettingsView". Replace
            // changes every occurrence of "ViewModel" in the name, and only the view model's own
            // assembly is searched.
            var viewName = name.Replace("ViewModel", _viewSuffix);
            var viewType = request.ViewModelType.GetTypeInfo().Assembly.DefinedTypes.FirstOrDefault(x => x.Name == viewName);

            if (viewType == null)
            {
                // we can't find this ... is it possibly in Core?
                Mvx.Trace("View not found for {0}", viewName);
                return;
            }

            // The view type needs a parameterless constructor; "as Page" yields null when the type
            // is not a Page.
            var page = Activator.CreateInstance(viewType.AsType()) as Page;

            if (page == null)
            {
                Mvx.Error("Failed to create ContentPage for {0}", viewName);
                return;
            }

            page.Title = Localization.AppName;
            NavigationPage.SetBackButtonTitle(page, "Back".TranslateUsing(_localizationManager));

            // The new page goes under the current one and the current one is popped without
            // animation, so the top page is swapped in one step. The view model is loaded only
            // after that.
            navigationPage.Navigation.InsertPageBefore(page, navigationPage.CurrentPage);
            await navigationPage.PopAsync(false);
            var viewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            page.BindingContext = viewModel;
        }


        private async Task TryPopToPage(MvxViewModelRequest request)
        {
            var navigationPage = MvxFormsApp.MainPage as NavigationPage;
            if (navigationPage == null)
            {
                Trace.TraceWarning("MvxFormsViewPresenter:TryPopToPage()", "navigationPage not found!");
                return;
            }

            // Select is deferred, so each later check re-reads the current navigation stack.
            var stackViewModels = navigationPage.Navigation.NavigationStack.Select(p => p.BindingContext as BaseViewModel);

            // Matching uses the exact runtime type, so a subclass of the requested view model does
            // not count; with no match the page is pushed as new.
            if (stackViewModels.All(vm => vm?.GetType() != request.ViewModelType))
            {
                Trace.TraceInformation("MvxFormsViewPresenter:TryPopToPage()", "requested viewModel not found in navigationStack!");
                await TryShowPage(request);
                return;
            }

            // Pops until the top page's view model has the requested type; the check above
            // guarantees such a page exists.
            while (stackViewModels.Any() && stackViewModels.Last()?.GetType() != request.ViewModelType)
            {
                await navigationPage.PopAsync();
            }

            UpdateIsNavigating();

            return;
        }

        private async Task<bool> TryShowPage(MvxViewModelRequest request)
        {
            return await Trace.ExecutionOf(async () =>
                {
                    var navigationPage = MvxFormsApp.MainPage as NavigationPage;
                    // Once a NavigationPage exists, a MainViewModel request counts as shown
                    // without creating a page.
                    if (navigationPage != null && request.ViewModelType == typeof(MainViewModel)) 
                        return true; // allow it to proceed

                    var name = request.ViewModelType.Name;
                    var viewName = name.Replace("ViewModel", _viewSuffix);
                    var viewType = request.ViewModelType.GetTypeInfo().Assembly.DefinedTypes
                        .FirstOrDefault(x => x.Name == viewName);

                    if (viewType == null)
                    {
                        // we can't find this ... is it possibly in Core?
                        Mvx.Trace("View not found for {0}", viewName);
                        return false; // but allow it to proceed
                    }

                    var page = Activator.CreateInstance(viewType.AsType()) as Page;

                    if (page == null)
                    {
                        Mvx.Error("Failed to create ContentPage for {0}", viewName);
                        return false; // but allow it to proceed
                    }

                    // On Windows the back button and navigation bar are hidden on every page shown
                    // here.
                    if (Device.OS == TargetPlatform.Windows)
                    {
                        NavigationPage.SetHasBackButton(page, false);
                        NavigationPage.SetHasNavigationBar(page, false);
                    }

                    page.Title = Localization.AppName;
                    NavigationPage.SetBackButtonTitle(page, "Back".TranslateUsing(_localizationManager));

                    // The first page shown becomes the root of a new NavigationPage that replaces
                    // MainPage.
                    if (navigationPage == null)
                    {
                        InitializeNavigationPage(page);
                    }
                    else
                    {
                        // The Modal key only chooses between modal and normal push; its value is
                        // not read.
                        if (request.PresentationValues != null && request.PresentationValues.ContainsKey(WellknownNavigationModes.Modal.ToString()))
                        {
                            await navigationPage.Navigation.PushModalAsync(page);
                        }
                        else
                        {
                            await navigationPage.PushAsync(page);
                        }
                    }

                    // The view model is loaded with no saved state after the page is on screen,
                    // and only then bound to it.
                    var viewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                    page.BindingContext = viewModel;

                    UpdateIsNavigating();

                    return true; // `true` means: allow proceed
                },"TryShowPage");
        }

        /// <summary>
        /// Wraps the first page in a NavigationPage, sets it as MainPage and then runs the platform
        /// hook, which therefore sees the new MainPage already in place.
        /// </summary>
        private NavigationPage InitializeNavigationPage(Page page)
        {
            var navPage = new NavigationPage(page);

            if (Device.OS == TargetPlatform.iOS)
            {
                navPage.BarTextColor = Color.White;
                navPage.BarBackgroundColor = Color.FromRgb(79, 178, 47);
            }

            MvxFormsApp.MainPage = navPage;
            CustomPlatformInitialization(navPage);
            return navPage;
        }

        /// <summary>
        /// Only the navigation stack is scanned, so view models of modal pages keep their
        /// IsNavigating value.
        /// </summary>
        private void UpdateIsNavigating()
        {
            var navigationPage = MvxFormsApp.MainPage as NavigationPage;
            if (navigationPage == null)
            {
                Trace.TraceWarning("MvxFormsViewPresenter:UpdateIsNavigating()", "navigationPage not found!");
                return;
            }

            foreach (var page in navigationPage.Navigation.NavigationStack)
            {
                var viewModel = page.BindingContext as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.IsNavigating = false;
                }
            }
        }

        /// <summary>
        /// Called once, when the NavigationPage is first created; subclasses can style or configure
        /// it here.
        /// </summary>
        protected virtual void CustomPlatformInitialization(NavigationPage mainPage)
        {
        }

        public void Close(IMvxViewModel toClose)
        {
        }
    }
}
