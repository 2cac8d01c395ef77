namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of /WeeklyFoodInfo. NoCustomerLoggedIn is UserSession's starting value; the
    /// server's code 0 gives Success.
    /// </summary>
    public enum WeeklyFoodInfoResult
    {
        NoCustomerLoggedIn = 0,
        Success = 1,
        /// <summary>
        /// Codes -1 and -2, or a failed call.
        /// </summary>
        ApplicationAuthentication = -1
    }
}
