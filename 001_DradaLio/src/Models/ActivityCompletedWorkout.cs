namespace DradaLio.Models
{
    /// <summary>
    /// A row of the activity tracker's completed workouts, built from an ActivityCompleted.
    /// </summary>
    public class ActivityCompletedWorkout
    {
        public string ActivityTitle { get; set; }

        public string Category { get; set; }

        public string ThumbnailTile { get; set; }

        public string ActivityTime { get; set; }

        public bool? IsCompleted { get; set; }

        /// <summary>
        /// An <see cref="Models.ActivityResponse"/> as its int.
        /// </summary>
        public int ActivityResponse { get; set; }
    }
}
