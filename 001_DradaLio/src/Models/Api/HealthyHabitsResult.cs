namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of /HealthyHabits.
    /// </summary>
    public enum HealthyHabitsResult
    {
        Success = 0,
        ApplicationAuthenticationInvalid = -1,
        /// <summary>
        /// Any other non-zero code.
        /// </summary>
        NoActiveAteTrackingBeFound = 1
    }
}
