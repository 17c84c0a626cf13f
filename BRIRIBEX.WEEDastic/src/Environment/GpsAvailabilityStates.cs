namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Describes the GPS availability state.
    /// </summary>
    public enum GpsAvailabilityStates
    {
        /// <summary>
        /// GPS is not available on the device.
        /// </summary>
        NotAvailable,

        /// <summary>
        /// GPS is disabled in device settings.
        /// </summary>
        Disabled,

        /// <summary>
        /// GPS is enabled.
        /// </summary>
        Enabled
    }
}
