/*
 * Bundles a weed information response, a recognition request and a recognition result, with a
 * match setting, into one object. The constructor rejects null for any of the three objects and
 * defaults the match setting to NoMatch.
 */
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;

namespace BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels
{
    public class WeedInformationParameter
    {
        public WeedInformationParameter([NotNull] WeedInformationResponse weedInformationResponse,
            [NotNull] WeedRecognitionRequest weedRecognitionRequest, [NotNull] WeedRecognitionResult weedRecognitionResult, MatchResultDef isResultToMatch = MatchResultDef.NoMatch)
        {
            // Arguments are checked in order, so when several are null the exception names the
            // first one, weedInformationResponse.
            if (weedInformationResponse == null)
            {
                throw new System.ArgumentNullException("weedInformationResponse");
            }
            if (weedRecognitionRequest == null)
            {
                throw new System.ArgumentNullException("weedRecognitionRequest");
            }

            if (weedRecognitionResult == null)
            {
                throw new System.ArgumentNullException("weedRecognitionResult");
            }

            WeedInformationResponse = weedInformationResponse;
            WeedRecognitionRequest = weedRecognitionRequest;
            WeedRecognitionResult = weedRecognitionResult;
            IsResultToMatch = isResultToMatch;

        }

        /// <summary>
        /// Setters are public, so the non-null rule holds only at construction; a later assignment
        /// can store null without any check.
        /// </summary>
        public WeedInformationResponse WeedInformationResponse { get; set; }

        public WeedRecognitionRequest WeedRecognitionRequest { get; set; }

        public WeedRecognitionResult WeedRecognitionResult { get; set; }

        public MatchResultDef IsResultToMatch { get; set; }
    }
}
