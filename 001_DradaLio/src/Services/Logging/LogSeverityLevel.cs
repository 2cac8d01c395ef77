namespace DradaLio.Services.Logging
{
    /// <summary>
    /// Severity sent with each event under the "SeverityLevel" property.
    /// </summary>
    public enum LogSeverityLevel
    {
        Information
    }
}
