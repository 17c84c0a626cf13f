/*
 * Bundles a recognition request, its recognition response and the weed information response into
 * one navigation parameter. The constructor rejects nulls, clears the request's Image, forces a
 * garbage collection and then stores the three objects for read-only access. The caller's request
 * object is changed in place, so its Image is null afterwards wherever else it is referenced.
 */
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.Properties;
using System;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{

    /// <summary>
    /// Parameter for the WeedRecognitionViewModel.
    /// </summary>
    public class WeedRecognitionParameter
    {
        private readonly WeedRecognitionRequest _weedRecognitionRequest;
        private readonly WeedRecognitionResponse _weedRecognitionResponse;
        private readonly WeedInformationResponse _weedInformationResponse;

        public WeedRecognitionParameter(
            [NotNull] WeedRecognitionRequest weedRecognitionRequest,
            [NotNull] WeedRecognitionResponse weedRecognitionResponse,
            [NotNull] WeedInformationResponse weedInformationResponse)
        {
            // All checks run before anything is changed, so a rejected call leaves the request's
            // image intact.
            if (weedRecognitionRequest == null) { throw new ArgumentNullException("weedRecognitionRequest", "weedRecognitionRequest has not to be NULL."); }
            if (weedRecognitionResponse == null) { throw new ArgumentNullException("weedRecognitionResponse", "weedRecognitionResponse has not to be NULL."); }
            if (weedInformationResponse == null) { throw new ArgumentNullException("weedInformationResponse"); }

            // The image is not needed anymore: remove it to free some memory.
            weedRecognitionRequest.Image = null;
            // Forces an immediate collection so that the released image memory can be reclaimed
            // now and not at some later collection.
            GC.Collect();

            _weedRecognitionRequest = weedRecognitionRequest;
            _weedRecognitionResponse = weedRecognitionResponse;
            _weedInformationResponse = weedInformationResponse;
        }

        /// <summary>
        /// Only the references are read-only; the objects behind them can still be changed.
        /// </summary>
        public WeedRecognitionRequest WeedRecognitionRequest { get { return _weedRecognitionRequest; } }

        public WeedRecognitionResponse WeedRecognitionResponse { get { return _weedRecognitionResponse; } }

        public WeedInformationResponse WeedInformationResponse { get { return _weedInformationResponse; } }
    }
}
