/*
 * Reply to creating a custom activity, holding only the inherited common fields.
 */
namespace DradaLio.Models.Api
{
    public class CreateCustomActivityResponseDto : ApiResponseBase
    {
    }
}
