/*
 * Newtonsoft.Json shape of one workout: equipment and body-target lists, three video links by
 * quality, thumbnails, name, category, tips, suggested time and activity ID.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class WorkoutDto
    {
        /// <summary>
        /// The list starts empty, so a missing key leaves an empty list instead of null, though an
        /// explicit JSON null still replaces it. BodyTargets works the same way.
        /// </summary>
        [JsonProperty("equipment")]
        public List<WorkoutEquipmentDto> Equipments { get; set; } = new List<WorkoutEquipmentDto>();

        [JsonProperty("videoLinkHD")]
        public string VideoLinkHD { get; set; }

        [JsonProperty("videoLinkMD")]
        public string VideoLinkMD { get; set; }

        [JsonProperty("videoLinkSD")]
        public string VideoLinkSD { get; set; }

        [JsonProperty("bodyTarget")]
        public List<WorkoutBodyTargetDto> BodyTargets { get; set; } = new List<WorkoutBodyTargetDto>();

        /// <summary>
        /// The three thumbnail keys are capitalised and are written out with these exact names.
        /// </summary>
        [JsonProperty("ThumbnailRectangle")]
        public string ThumbnailRectangle { get; set; }

        [JsonProperty("ThumbnailTile")]
        public string ThumbnailTile { get; set; }

        [JsonProperty("InterstitialThumbNail")]
        public string InterstitialThumbNail { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("tipsAndTricks")]
        public string TipsAndTricks { get; set; }

        [JsonProperty("suggestedTime")]
        public decimal SuggestedTime { get; set; }

        [JsonProperty("activityID")]
        public int ActivityId { get; set; }
    }
}
