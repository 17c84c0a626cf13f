namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Describes the possible states of the captured images.
    /// </summary>
    public enum CapturedImageStates
    {
        /// <summary>
        /// New captured image that has been written to the database but not yet transferred.
        /// </summary>
        New,

        /// <summary>
        /// Captured image that has been written to the database but not yet transferred.
        /// </summary>
        Pending,
        
        /// <summary>
        /// Captured image that is currently being transfered to the server.
        /// </summary>
        Sending,

        /// <summary>
        /// Captured image that has been transfered to the server.
        /// </summary>
        Transmitted,

        /// <summary>
        /// Captured image that has been transfered to the server and the weed has been recognized.
        /// </summary>
        Recognized,

        /// <summary>
        /// Captured image that has been transfered to the server and the weed has NOT been recognized.
        /// </summary>
        Unrecognized
    }
}
