/*
 * Newtonsoft.Json shape that holds one equipment description string.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WorkoutEquipmentDto
    {
        [JsonProperty("equipmentDescription")]
        public string Description { get; set; }
    }
}
