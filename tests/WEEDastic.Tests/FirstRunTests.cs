/*
 * Tests of the first run: accepting the conditions of use and the data privacy statement,
 * recording that acceptance on the server, asking again when the conditions text changes, and
 * texts coming from the translation service. The first test reopens the same data directory to
 * check that the tutorial shows only once. The others work in a single session, calling the terms
 * checker directly.
 */
using System.IO;
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using Xunit;

namespace WEEDastic.Tests
{
    public class FirstRunTests
    {
        [Fact]
        public void Terms_are_accepted_once_both_switches_are_on_then_the_tutorial_shows_once()
        {
            // Kept to start the second session on the same settings.
            string data;
            using (var app = new AppSession())
            {
                data = app.DataDirectory;
                app.WaitFor("Before you start");

                // The link part of a label opens the text; back returns to the terms.
                app.Tap("I accept the conditions of use.");
                app.WaitFor("Conditions of use (version 2)");
                app.Do("back");
                app.WaitFor("Before you start");

                // Back is refused while the terms are open.
                app.Do("back");
                Assert.Contains("Before you start", app.Screen());

                // The switch is the view numbered right after the label that holds the text, hence
                // +1.
                app.Do("toggle " + (app.NumberOf("conditions of use") + 1));
                // Accept stays disabled until both switches are on.
                Assert.Contains("Button \"Accept\" (disabled)", app.Screen());
                app.Do("toggle " + (app.NumberOf("data privacy") + 1));
                app.Tap("Button \"Accept\"");

                app.WaitFor("Take a photo of a single weed");
                var acceptance = Assert.Single(app.Recorded("conditions-of-use-acceptance"));
                // The acceptance record carries a hash string of 40 characters.
                Assert.Equal(40, ((string)acceptance["HashCode"]).Length);
                var checker = app.Resolve<ITermsAndConditionsVersionChecker>();
                Assert.True(checker.HasUserAcceptedConditionsOfUse());
                Assert.True(checker.HasUserAcceptedDataPrivacy());

                app.Tap("Button \"Close\"");
                app.WaitFor("Button \"Camera\"");
                // Closing the tutorial clears ShowTutorial, which the second session relies on.
                Assert.False(app.Resolve<ISettingsManager>().ShowTutorial);
            }

            using (var app = new AppSession(data))
            {
                app.WaitFor("Button \"Camera\"");
                // After a pause the camera screen is still shown, so no tutorial appears later at
                // the second start.
                System.Threading.Thread.Sleep(1500);
                Assert.Contains("Button \"Camera\"", app.Screen());
            }
        }

        [Fact]
        public void A_changed_text_of_the_conditions_asks_for_acceptance_again()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                var checker = app.Resolve<ITermsAndConditionsVersionChecker>();
                checker.AcceptDataPrivacy();
                // AcceptConditionsOfUse runs on the UI thread, and its task's result is true here.
                Assert.True(app.OnUi(() => checker.AcceptConditionsOfUse()).Result);
                Assert.True(checker.HasUserAcceptedConditionsOfUse());
                Assert.True(checker.HasUserAcceptedDataPrivacy());

                // A new version of the text comes from the translation service.
                var localizationManager = app.Resolve<ILocalizationManager>();
                // A new conditions text in the dynamic terms set makes the stored acceptance
                // outdated.
                app.OnUi(() => localizationManager.ParseLocalisationsToDictionary(
                    "{\"code\":\"200\",\"strings\":{\"en_US\":[{\"key\":\"TermsOfUse_Text2\",\"translation\":\"Conditions of use (version 3)\"}]}}",
                    "DynamicLocalisationsTandC"));

                Assert.False(checker.HasUserAcceptedConditionsOfUse());
            }
        }

        [Fact]
        public void An_acceptance_that_did_not_reach_the_server_is_sent_again()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                var checker = app.Resolve<ITermsAndConditionsVersionChecker>();
                var settings = app.Resolve<ISettingsManager>();

                // The server refuses the acceptance: the user id is missing.
                var userId = settings.UserId;
                // The empty user id is restored later from userId.
                settings.UserId = "";
                app.OnUi(() => checker.AcceptConditionsOfUse()).Wait();
                Assert.Empty(app.Recorded("conditions-of-use-acceptance"));
                // The flag file holds "False" while the acceptance has not reached the server.
                Assert.Equal("False", File.ReadAllText(Path.Combine(app.DataDirectory, "ConditionOfUseAcceptanceStoredInCloud")));

                settings.UserId = userId;
                // EnsureConditionsAcceptanceIsStoredInCloud sends the acceptance again, now with
                // the user id, and returns true.
                Assert.True(app.OnUi(() => checker.EnsureConditionsAcceptanceIsStoredInCloud()).Result);
                Assert.Equal(userId, (string)Assert.Single(app.Recorded("conditions-of-use-acceptance"))["UserId"]);
            }
        }

        [Fact]
        public void The_texts_come_from_the_translation_service_before_the_resources_and_the_download_date_is_stored()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                var localizationManager = app.Resolve<ILocalizationManager>();
                // Before the download the short text from the resources is used.
                Assert.Equal("Sending failed", localizationManager.GetLocalizedString("SendFailed"));

                // Ten seconds after the start the whole set is downloaded and its date stored.
                var dateFile = Path.Combine(app.DataDirectory, "LokaliseLastDownloadDate");
                // The date file is polled for up to 20 seconds.
                var until = System.DateTime.UtcNow.AddSeconds(20);
                while (!File.Exists(dateFile) && System.DateTime.UtcNow < until) System.Threading.Thread.Sleep(200);

                Assert.True(File.Exists(dateFile));
                Assert.True(File.Exists(Path.Combine(app.DataDirectory, "Localisations_en_US.json")));
                // Once downloaded, the translation service's text replaces the resource text.
                Assert.Equal("Sending failed. Please try again later.", localizationManager.GetLocalizedString("SendFailed"));
            }
        }
    }
}
