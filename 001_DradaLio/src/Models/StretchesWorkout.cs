using System.Collections.Generic;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace DradaLio.Models
{
    /// <summary>
    /// Stored row for one stretches workout of a member, with the same fields as a movement program
    /// workout. Equipment and body-target lists are filled only by cascade reads.
    /// </summary>
    public class StretchesWorkout : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        public int MemberID { get; set; }
        public string Name { get; set; }
        public string VideoUrlHD { get; set; }
        public string VideoUrlMD { get; set; }
        public string VideoUrlSD { get; set; }
        public string ThumbnailRectangle { get; set; }
        public string ThumbnailTile { get; set; }
        public string InterstitialThumbNail { get; set; }
        public string Category { get; set; }
        public string TipsAndTricks { get; set; }
        public int ActivityId { get; set; }
        public decimal SuggestedTime { get; set; }
        public bool? IsCompleted { get; set; }
        /// <summary>
        /// An <see cref="Models.ActivityResponse"/> as its int; 0 means no answer.
        /// </summary>
        public int ActivityResponse { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<WorkoutEquipment> Equipments { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<WorkoutBodyTarget> BodyTargets { get; set; }
    }
}
