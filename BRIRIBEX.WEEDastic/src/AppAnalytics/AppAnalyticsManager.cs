/*
 * Maps each tracked event to a token string and forwards that token to an analytics client. The
 * constructor reads the client's UseDevelopmentSettings flag once and fills the dictionary with
 * either the development or the production token set, so the choice is fixed for the lifetime of
 * the manager. TrackEvent only looks up the token and hands it to the client.
 */
using System.Collections.Generic;

namespace BRIRIBEX.WEEDastic.AppAnalytics
{
    /// <summary>
    /// The interface for app analytics that decouples the app analytics from the app.
    /// </summary>
    public class AppAnalyticsManager : IAppAnalyticsManager
    {



        /// <summary>
        /// Built once by the constructor and never changed afterwards; both token sets hold the
        /// same five enum keys.
        /// </summary>
        private Dictionary<TrackedByAdjustEvents, string> _tokensDictionary;
        private readonly IAppAnalyticsClient _appAnalyticsClient;

        public AppAnalyticsManager(IAppAnalyticsClient appAnalyticsClient)
        {
            _appAnalyticsClient = appAnalyticsClient;

            // Must run after the client is assigned, because the branch below reads the client's
            // settings flag.
            CreateTokensDictionary();
        }

        private void CreateTokensDictionary()
        {
            if(_appAnalyticsClient.UseDevelopmentSettings)
            {
                CreateTokensDictionaryForDevelopment();
            }
            else
            {
                CreateTokensDictionaryForProduction();
            }
        }

        private void CreateTokensDictionaryForDevelopment()
        {
            _tokensDictionary = new Dictionary<TrackedByAdjustEvents, string>()
            {
                { TrackedByAdjustEvents.OpenGallery, "DEV_OPEN_GALLERY_TOKEN"},
                { TrackedByAdjustEvents.OpenMap,  "DEV_OPEN_MAP_TOKEN"},
                { TrackedByAdjustEvents.PhotoUpload,  "DEV_PHOTO_UPLOAD_TOKEN"},
                { TrackedByAdjustEvents.PhotoTaken,  "DEV_PHOTO_TAKEN_TOKEN"},
                { TrackedByAdjustEvents.ResultConfirmation,  "DEV_RESULT_CONFIRMATION_TOKEN"}
            };
        }

        private void CreateTokensDictionaryForProduction()
        {
            _tokensDictionary = new Dictionary<TrackedByAdjustEvents, string>()
            {
                { TrackedByAdjustEvents.OpenGallery,"PROD_OPEN_GALLERY_TOKEN"},
                { TrackedByAdjustEvents.OpenMap,  "PROD_OPEN_MAP_TOKEN"},
                { TrackedByAdjustEvents.PhotoUpload,  "PROD_PHOTO_UPLOAD_TOKEN"},
                { TrackedByAdjustEvents.PhotoTaken,  "PROD_PHOTO_TAKEN_TOKEN"},
                { TrackedByAdjustEvents.ResultConfirmation,  "PROD_RESULT_CONFIRMATION_TOKEN"}
            };
        }

        public void TrackEvent(TrackedByAdjustEvents trackedByAdjustEvent)
        {
            // The indexer throws KeyNotFoundException for any enum value that has no entry in the
            // dictionary, so each new event value needs a token in both sets.
            _appAnalyticsClient.TrackEvent(_tokensDictionary[trackedByAdjustEvent]);
        }
    }
}
