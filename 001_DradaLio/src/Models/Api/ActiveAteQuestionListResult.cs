namespace DradaLio.Models.Api
{
    /// <summary>
    /// Outcome of the question downloads.
    /// </summary>
    public enum ActiveAteQuestionListResult
    {
        Success = 0,
        /// <summary>
        /// Codes -1 and -2, or a failed call.
        /// </summary>
        ApplicationAuthentication = -1
    }
}
