namespace BRIRIBEX.WEEDastic.TermsToAccept.UI.ViewModels
{
    /// <summary>
    /// Start data of the <see cref="TermsToAcceptViewModel"/>.
    /// </summary>
    public class TermsToAcceptParameter
    {
        /// <summary>
        /// Whether the root page is shown once the terms are accepted; otherwise the page closes.
        /// </summary>
        public bool NavigateToRoot { get; set; }
    }
}
