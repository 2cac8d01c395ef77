namespace DradaLio.Models
{
    /// <summary>
    /// A week card of the movement program page.
    /// </summary>
    public class MovementProgramModel
    {
        public int Id { get; set; }

        public int WeekNumber { get; set; }

        public int NumberOfWorkouts { get; set; }

        public decimal TotalTimeSpent { get; set; }

        public bool IsCurrentWeek { get; set; }

        /// <summary>
        /// Whether the week can be opened yet.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}
