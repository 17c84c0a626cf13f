/*
 * Holds the captured images passed along as one submission parameter.
 */
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.RequestSubmission.UI.ViewModels {
    public class RequestSubmissionParameter
    {
        public CapturedImage[] CapturedImages { get; set; }
    }
}
