namespace DradaLio.Models
{
    /// <summary>
    /// A category filter chip of the workout lists.
    /// </summary>
    public class CategorySelector
    {
        public string CategoryText { get; set; }
    }
}
