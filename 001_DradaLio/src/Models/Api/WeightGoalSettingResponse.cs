/*
 * Response that adds no fields to ApiResponseBase.
 */
namespace DradaLio.Models.Api
{
    public class WeightGoalSettingResponse : ApiResponseBase
    {
    }
}
