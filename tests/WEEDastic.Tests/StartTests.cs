/*
 * Starts a fresh session and waits for the "Before you start" text. It then checks on the UI
 * thread that the root page is MainView bound to MainViewModel and that its rendered text contains
 * "Camera".
 */
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.Views;
using Stubs.Android;
using Stubs.Phone;
using Xunit;

namespace WEEDastic.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_app_starts_with_the_main_page_bound_to_the_main_view_model()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");

                // The cast requires MainPage to be a NavigationPage, otherwise the test fails with
                // InvalidCastException.
                var root = app.OnUi(() => ((Xamarin.Forms.NavigationPage)FormsPlatform.LoadedApplication.MainPage).RootPage);
                Assert.IsType<MainView>(root);
                Assert.IsType<MainViewModel>(app.OnUi(() => root.BindingContext));
                Assert.Contains("Camera", app.OnUi(() => PageText.Render(root)));
            }
        }
    }
}
