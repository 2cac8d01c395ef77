namespace DradaLio.Models
{
    /// <summary>
    /// The member's sex; the name is sent to the server as text.
    /// </summary>
    public enum Gender
    {
        NotSpecified = 0,
        Female = 1,
        Male = 2
    }
}
