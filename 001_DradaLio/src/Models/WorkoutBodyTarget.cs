/*
 * Child row naming one body target of a workout. Its three integer foreign keys can link it to
 * Workout, MicrowaveMovesWorkout or StretchesWorkout; keys left unset hold 0.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace DradaLio.Models
{
    public class WorkoutBodyTarget : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        [ForeignKey(typeof(Workout))]
        public int WorkoutId { get; set; }

        [ForeignKey(typeof(MicrowaveMovesWorkout))]
        public int MicrowaveMovesWorkoutId { get; set; }

        [ForeignKey(typeof(StretchesWorkout))]
        public int StretchesWorkoutId { get; set; }

        public string Description { get; set; }
    }
}
