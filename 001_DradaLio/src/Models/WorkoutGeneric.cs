/*
 * Workout shape with no SQLite attributes, holding the same fields as Workout except
 * CompletionStatus, plus ActivityResponse as an integer and TimeTaken as a string. Its BodyTargets
 * and Equipments lists are plain properties, so they stay null until whatever builds the object
 * assigns them.
 */
using System.Collections.Generic;

namespace DradaLio.Models
{
    public class WorkoutGeneric
    {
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
        public bool? IsCompleted { get; set; }
        public int ActivityResponse { get; set; }
        public string TimeTaken { get; set; }
        public List<WorkoutBodyTarget> BodyTargets { get; set; }
        public List<WorkoutEquipment> Equipments { get; set; }
    }
}
