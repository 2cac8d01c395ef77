/*
 * Response that carries a member ID string and a FoodInfoDto under the foodInfo key.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeeklyFoodInfoResponse : ApiResponseBase
    {
        [JsonProperty("memberID")]
        public string MemberID { get; set; }

        [JsonProperty("foodInfo")]
        public FoodInfoDto FoodInfo { get; set; }
    }
}
