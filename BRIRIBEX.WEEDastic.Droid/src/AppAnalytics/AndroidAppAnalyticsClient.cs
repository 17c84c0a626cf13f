/*
 * Sends analytics events to the Adjust SDK by token, and reports the development flag read from
 * GlobalApplication.
 */
using Com.Adjust.Sdk;
using BRIRIBEX.WEEDastic.Bootstrapping.Adjust;

namespace BRIRIBEX.WEEDastic.AppAnalytics
{
    public class AndroidAppAnalyticsClient : IAppAnalyticsClient
    {
        public bool UseDevelopmentSettings => GlobalApplication.UseDevelopmentSettings;

        public void TrackEvent(string token)
        {
            Com.Adjust.Sdk.Adjust.TrackEvent(new AdjustEvent(token));
        }
    }
}
