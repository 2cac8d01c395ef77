namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of /Logout; any non-zero code is a failure.
    /// </summary>
    public enum LogoutResult
    {
        Succeeded = 0,
        Failed = -1
    }
}
