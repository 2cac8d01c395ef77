namespace DradaLio.Models
{
    /// <summary>
    /// An extra a member can choose with their meals.
    /// </summary>
    public class ExtrasAvailable
    {
    }
}
