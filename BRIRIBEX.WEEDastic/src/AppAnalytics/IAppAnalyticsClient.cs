/*
 * Contract for sending an analytics event that is identified by a string token.
 */
namespace BRIRIBEX.WEEDastic.AppAnalytics
{
    public interface IAppAnalyticsClient
    {
        bool UseDevelopmentSettings { get; }
        void TrackEvent(string token);
    }
}
