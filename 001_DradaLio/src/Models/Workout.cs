/*
 * SQLite row for one workout: HD, MD and SD video URLs, thumbnails, category, tips, the linked
 * activity and movement program IDs, a suggested time and completion state. Id is assigned by
 * SQLite on insert. Equipments and BodyTargets are not columns; when a workout is read with its
 * children, SQLiteNetExtensions fills them from WorkoutEquipment and WorkoutBodyTarget rows whose
 * WorkoutId matches this Id. IsCompleted is nullable, so it can be unset as well as true or false,
 * alongside a separate integer CompletionStatus.
 */
using System.ComponentModel;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace DradaLio.Models
{
    public class Workout : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        public int MovementProgramId { get; set; }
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
        public bool? IsCompleted {get;set;}
        public int CompletionStatus { get; set; }

        /// <summary>
        /// Equipments
        /// </summary> eg: Body weight, Chari e.t.c
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<WorkoutEquipment> Equipments { get; set; }

        /// <summary>
        /// Body targets; eg: Core 3, Gluteus 7, e.t.c
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<WorkoutBodyTarget> BodyTargets { get; set; }
    }
}
