namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of /Login, by the server's return code.
    /// </summary>
    public enum BasicLoginResult
    {
        SucceededOnlyOneMember = 0,
        /// <summary>
        /// The login belongs to a household; a member and PIN are chosen next.
        /// </summary>
        SucceededMultipleMember = 1,
        ApplicationAuthenticationInvalid = -1
    }
}
