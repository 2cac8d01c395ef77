namespace DradaLio.Models
{
    /// <summary>
    /// A healthy habit placed in the grid of the healthy habits page.
    /// </summary>
    public class HealthyHabitsButton
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string CardImage { get; set; }

        public string CardLink { get; set; }

        public int GridRow { get; set; }

        public int GridCol { get; set; }
    }
}
