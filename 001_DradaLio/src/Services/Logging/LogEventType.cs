namespace DradaLio.Services.Logging
{
    /// <summary>
    /// Analytics events; the member name is the event name reported.
    /// </summary>
    public enum LogEventType
    {
        LogoutSucceded,
        /// <summary>
        /// Logged by the household login page; the profile page logs LogoutSucceded.
        /// </summary>
        LogoutSuccess,
        LogoutFailed,
        ResetWeightTrackingInfo
    }
}
