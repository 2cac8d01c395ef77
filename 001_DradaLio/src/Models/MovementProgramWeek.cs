using System;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// One week of a member's movement program. The Id is assigned by the program service, and
    /// the week's workouts point at it through MovementProgramId.
    /// </summary>
    public class MovementProgramWeek : IEntity
    {
        [PrimaryKey, NotNull]
        public int Id { get; set; }

        public int MemberId { get; set; }

        public int WeekNumber { get; set; }

        public int NumberOfWorkouts { get; set; }

        public decimal TotalTimeSpent { get; set; }

        public bool IsCurrentWeek { get; set; }

        /// <summary>
        /// Local midnight of the week's first day; the week runs six more days.
        /// </summary>
        public DateTimeOffset TimeStamp { get; set; }
    }
}
