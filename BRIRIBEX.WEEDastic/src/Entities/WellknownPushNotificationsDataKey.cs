namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Enumerates possible settings.
    /// </summary>
    public enum WellknownPushNotificationsDataKey
    {
        /// <summary>
        /// Value 0, which PushNotificationsData refuses. The order fixes the derived entity ids, so
        /// members must not be reordered.
        /// </summary>
        Unknown,

        /// <summary>
        /// Region.
        /// </summary>
        Region,

        /// <summary>
        /// Language.
        /// </summary>
        Language,

        /// <summary>
        /// Token.
        /// </summary>
        Token,

        /// <summary>
        /// Endpoint ARN.
        /// </summary>
        EndpointArn
    }
}
