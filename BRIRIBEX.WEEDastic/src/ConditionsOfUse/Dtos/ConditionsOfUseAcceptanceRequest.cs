using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.Dtos
{
    /// <summary>
    ///     Concrete implementation of the background HTTP request required when the user accepts the
    ///     conditions of use.
    /// </summary>
    public class ConditionsOfUseAcceptanceRequest : ConditionsOfUseAcceptanceRequestBase
    {
        /// <summary>
        ///     User's chosen language code for the terms and conditions that they're accepting.
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        ///     Hash code of the terms and conditions that the user has accepted.
        /// </summary>
        public string HashCode { get; set; }

        /// <summary>
        ///     Date and time (UTC) that the user accepted the terms and conditions.
        /// </summary>
        /// <remarks>
        ///     Format: ISO 8601: https://tools.ietf.org/html/rfc3339#section-5.6.
        /// </remarks>
        public string AcceptedDate { get; set; }

        /// <summary>
        ///     Unique user identification number.
        /// </summary>
        public string UserId { get; set; }
    }
}
