namespace DradaLio.Models.Api
{
    /// <summary>
    /// The /Connect return code, cast straight from the server's number.
    /// </summary>
    public enum ConnectResult
    {
        ConnectSucceeded = 0,
        ApplicationAuthenticationInvalid = -1
    }
}
