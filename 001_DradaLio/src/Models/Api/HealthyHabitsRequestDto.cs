/*
 * Request for healthy habits, carrying only the inherited base fields.
 */
namespace DradaLio.Models.Api
{
    public class HealthyHabitsRequestDto : ApiBaseRequest
    {
    }
}
