namespace DradaLio.Services.Logging
{
    /// <summary>
    /// Keys of the properties sent with events and exceptions; the member name is the key text.
    /// </summary>
    public enum LogEventPropertyType
    {
        UserId,
        UserName
    }
}
