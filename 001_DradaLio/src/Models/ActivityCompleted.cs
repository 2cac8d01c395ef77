/*
 * Stores one activity entry for a member as a SQLite row, with its result, time taken and
 * program-week timestamps.
 */
using System;

using SQLite;

namespace DradaLio.Models
{
    public class ActivityCompleted : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        public int ActivityId { get; set; }

        public int MemberId { get; set; }

        public string ActivityType { get; set; }

        public string ActivityName { get; set; }

        public string ActivityCategory { get; set; }


        public string ActivityThumbnailTile { get; set; }

        public int ActivityResponse { get; set; }

        /// <summary>
        /// Nullable, so completion can be left unset as well as true or false.
        /// </summary>
        public bool? IsCompleted { get; set; }


        public string TimeTaken { get; set; }

        /// <summary>
        /// An int of milliseconds tops out at 2,147,483,647, about 24.8 days.
        /// </summary>
        public int TimeTakenRawInMilliseconds { get; set; }

        public int WeekNumber { get; set; }

        public DateTimeOffset TimeStamp { get; set; }

        public int OriginalWeekNumber { get; set; }

        public DateTimeOffset OriginalWeekStartingTimeStamp { get; set; }

        public DateTimeOffset CurrentWeekStartingTimeStamp { get; set; }

        public bool HasProgressedProgram { get; set; }
    }
}
