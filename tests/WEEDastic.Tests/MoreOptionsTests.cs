/*
 * Checks the more-options page in sessions past first run: each row opens its page, a licence link
 * is opened through the device, feedback is sent as a mail link, and a new language or region
 * reaches the settings, the localized texts, the weed cache and the push subscriptions.
 * ShownPageType reads the shown page's type on the UI thread. The language test uses
 * PushTests.WaitForDeviceRecord to watch the device's subscriptions change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.About.Views;
using BRIRIBEX.WEEDastic.ConditionsOfUse.UI.Views;
using BRIRIBEX.WEEDastic.FeedbackMgmt.UI.Views;
using BRIRIBEX.WEEDastic.Legal.UI.View;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.Tutorial.Views;
using Stubs.Android;
using Stubs.Phone;
using Xunit;
using WeedInfo = BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation;

namespace WEEDastic.Tests
{
    public class MoreOptionsTests
    {
        private static Type ShownPageType(AppSession app) =>
            app.OnUi(() => PageText.ShownPage(FormsPlatform.LoadedApplication).GetType());

        [Fact]
        public void Each_row_of_more_options_opens_its_page()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                // Maps each row label to the page type it must open.
                var rows = new Dictionary<string, Type>
                {
                    { "ABOUT", typeof(AboutView) },
                    { "CONDITIONS OF USE", typeof(ConditionsOfUseView) },
                    { "DATA PRIVACY", typeof(LegalView) },
                    { "FEEDBACK", typeof(FeedbackView) },
                    { "OFFLINE MAPS", typeof(BRIRIBEX.WEEDastic.Map.UI.Views.MapConfigurationView) },
                    { "TUTORIAL", typeof(TutorialView) }
                };
                app.Tap("More options");
                foreach (var row in rows)
                {
                    // LANGUAGE is a more-options row, so waiting for it confirms the previous back
                    // led to this page.
                    app.WaitFor("LANGUAGE");
                    app.Tap("Label \"" + row.Key + "\"");
                    app.WaitFor("==");
                    Assert.Equal(row.Value, ShownPageType(app));

                    // The feedback page refuses back for a second after it opened.
                    System.Threading.Thread.Sleep(1100);
                    app.Do("back");
                }
            }
        }

        [Fact]
        public void A_licence_link_opens_its_address_through_the_device()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                app.Tap("More options");
                app.Tap("Label \"ABOUT\"");
                app.WaitFor("Licences");
                app.Tap("Autofac (MIT)");
                // OpenedUris records each URI the device was asked to open, and Assert.Single
                // checks that exactly one was opened.
                Assert.Equal(new Uri("https://opensource.org/licenses/MIT"), Assert.Single(app.OpenedUris));
            }
        }

        [Fact]
        public void Feedback_is_sent_as_an_email_with_the_app_version_and_device()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                app.Tap("More options");
                app.Tap("Label \"FEEDBACK\"");
                app.Do("text " + app.NumberOf("Editor") + " The map is slow");

                // The page ignores taps for a second after it opened.
                System.Threading.Thread.Sleep(1100);
                app.Tap("Button \"Send\"");
                app.WaitFor("Thank you, your feedback was sent.");

                // The mail link is percent-encoded: a space becomes %20 and a colon %3A, so
                // "Model: " shows up as "Model%3A%20".
                var mail = Assert.Single(app.OpenedUris).OriginalString;
                Assert.StartsWith("mailto:field.support@contoso.example?subject=WEEDSCOUT%20feedback", mail);
                Assert.Contains("The%20map%20is%20slow", mail);
                Assert.Contains("Model%3A%20Phone%20stand-in", mail);
                Assert.Contains("assembly%20version%3A%201.0.0", mail);
            }
        }

        [Fact]
        public void A_new_language_or_region_is_saved_and_the_texts_catalogue_and_push_topics_follow_it()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                // The wait for an endpoint means the device is registered before the language
                // changes, so the swap of subscriptions can be seen.
                PushTests.WaitForDeviceRecord(app, r => r.Endpoint != null);
                var settings = app.Resolve<ISettingsManager>();
                // Polls NeedUpdateCulture for up to 20 seconds, since the culture update finishes
                // after the choice is made.
                void WaitForUpdate()
                {
                    var until = DateTime.UtcNow.AddSeconds(20);
                    while (settings.NeedUpdateCulture && DateTime.UtcNow < until) System.Threading.Thread.Sleep(100);
                    Assert.False(settings.NeedUpdateCulture);
                }

                app.Tap("More options");
                app.Tap("Label \"LANGUAGE\"");
                app.WaitFor("Deutsch (Deutschland)");
                // "answer 1" picks the first entry of the choice dialog, which is Deutsch
                // (Deutschland).
                app.Do("answer 1");
                app.WaitFor("Label \"Deutsch (Deutschland)\"");
                WaitForUpdate();

                Assert.Equal(new CultureInfo("de-DE"), settings.CurrentLanguage);
                Assert.Equal("Ich akzeptiere die <c>Nutzungsbedingungen</c>.",
                    app.Resolve<BRIRIBEX.WEEDastic.LocalizationMgmt.ILocalizationManager>().GetLocalizedString("TermsToAccept_ConditionsOfUse"));
                // The weed catalogue must be reloaded in German, both in memory and in its cache
                // file.
                Assert.Contains(app.Resolve<IJsonFileCache<WeedInfo>>().InMemoryWeeds, w => w.Name == "Weißer Gänsefuß");
                Assert.Contains("Weißer Gänsefuß", File.ReadAllText(Path.Combine(app.DataDirectory, "WeedInformationCache", "3f1c8a52-6b0e-4a51-9d3e-0c6a1e2f7a01")));
                // The subscription ids move from the English suffix to the German one.
                var record = PushTests.WaitForDeviceRecord(app, r => r.EndpointSubscriptions.Any(s => s.SubscriptionId.Contains("-de:")));
                Assert.DoesNotContain(record.EndpointSubscriptions, s => s.SubscriptionId.Contains("-en:"));

                app.Tap("Label \"REGION\"");
                app.WaitFor("(2) Austria");
                // The dialog numbers its entries, and "(2) Austria" shows that answer 2 picks
                // Austria.
                app.Do("answer 2");
                app.WaitFor("Label \"Austria\"");
                WaitForUpdate();
                Assert.Equal(Regions.Austria, settings.CurrentRegion);
                // The region subscription carries the region and the current language together.
                PushTests.WaitForDeviceRecord(app, r => r.EndpointSubscriptions.Any(s => s.SubscriptionId.Contains(":weedastic-prod-regions-austria-de:")));
            }
        }
    }
}
