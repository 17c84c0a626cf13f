/*
 * Two end-to-end tests drive an app session past its first run and check push notification
 * behaviour. WaitForDeviceRecord is the shared poller: it waits until the settings report a
 * registration, then fetches the stored device record and returns it once the caller's condition
 * holds. The first test checks the record, clears the local settings and registers again with the
 * same device id. The second test delivers a message through the stub push service, opens the
 * notification, and polls until the main activity holds that message.
 */
using System;
using System.Globalization;
using System.Linq;
using BRIRIBEX.WEEDastic.PushNotifications;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;
using BRIRIBEX.WEEDastic.PushNotifications.ServiceClient;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Views.Droid;
using Stubs.Android;
using Xunit;

namespace WEEDastic.Tests
{
    public class PushTests
    {
        /// <summary>
        /// Polls every 100 ms for up to 20 seconds, then throws TimeoutException. No record is
        /// fetched until the settings report a registration. The fetch blocks on the async call
        /// through .Result.
        /// </summary>
        internal static DeviceEndpoint WaitForDeviceRecord(AppSession app, Func<DeviceEndpoint, bool> condition)
        {
            var settings = app.Resolve<ISettingsManager>();
            var client = app.Resolve<IDeviceEndpointClient>();
            var until = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                if (settings.RegisteredForPushNotifications)
                {
                    var record = client.GetDeviceEndPoint(new DeviceEndpoint { DeviceId = settings.PushNotificationRegistrationID }).Result;
                    if (condition(record)) return record;
                }

                // The deadline is checked after each attempt, so a fetch still runs when the
                // deadline passes during the sleep.
                if (DateTime.UtcNow > until) throw new TimeoutException("The device record was not stored as expected.");
                System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void After_the_first_run_the_device_is_registered_and_subscribed_and_a_second_registration_updates_it()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                // Registration finishes asynchronously after the first run, so the test waits
                // until the record has an endpoint.
                var record = WaitForDeviceRecord(app, r => r.Endpoint != null);
                Assert.StartsWith("arn:aws:sns:eu-central-1:000000000000:endpoint/GCM/weedastic-prod/", record.Endpoint);
                Assert.Contains(record.EndpointSubscriptions, s => s.SubscriptionId.Contains(":weedastic-prod-general-updates-en:"));

                // The local settings are cleared (as by a reinstall); the unchanged endpoint registers the device again.
                var settings = app.Resolve<ISettingsManager>();
                app.OnUi(() => { settings.RegisteredForPushNotifications = false; settings.PushNotificationRegistrationID = null; });
                var pushNotificationsManager = app.Resolve<IPushNotificationsManager>();
                // Re-registering with the same device id must return the existing endpoint and
                // restore both settings.
                var again = app.OnUi(() => pushNotificationsManager.OnRegistrationsSucceed(record.DeviceId)).Result;
                Assert.Equal(record.Endpoint, again.Endpoint);
                Assert.True(settings.RegisteredForPushNotifications);
                Assert.Equal(record.DeviceId, settings.PushNotificationRegistrationID);
                // The condition r => true returns the first record fetched after registration. An
                // equal count shows that re-registering added no subscriptions.
                Assert.Equal(record.EndpointSubscriptions.Count, WaitForDeviceRecord(app, r => true).EndpointSubscriptions.Count);
            }
        }

        [Fact]
        public void A_pushed_message_is_shown_and_opening_it_starts_the_app_with_the_message()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                app.OnUi(() => PushService.Deliver("New weeds in your region"));
                var notification = Assert.Single(app.OnUi(() => PushService.Notifications));
                Assert.Equal("New weeds in your region", notification.Text);

                app.OnUi(() => PushService.Open(notification));
                var until = DateTime.UtcNow.AddSeconds(20);
                // The pattern match checks the activity type, binds main and reads the extra in
                // one condition. Polling continues until the message has arrived.
                while (!(app.OnUi(() => ActivityManager.Current) is MvxFormsApplicationMainActivity main && main.Intent.GetStringExtra("NotificationMessage") != null))
                {
                    if (DateTime.UtcNow > until) throw new TimeoutException("The main activity did not get the message.");
                    System.Threading.Thread.Sleep(100);
                }

                Assert.Equal("New weeds in your region", app.OnUi(() => ActivityManager.Current.Intent.GetStringExtra("NotificationMessage")));
            }
        }
    }
}
