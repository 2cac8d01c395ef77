namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of /WeeklyFoodInfo. UserSession returns NoCustomerLoggedIn, its starting value,
    /// when the server answers 0.
    /// </summary>
    public enum WeeklyFoodInfoResult
    {
        NoCustomerLoggedIn = 0,
        /// <summary>
        /// Codes -1 and -2, or a failed call.
        /// </summary>
        ApplicationAuthentication = -1
    }
}
