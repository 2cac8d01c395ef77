/*
 * Request body that adds no fields to ApiBaseRequest; its constructor sets nothing.
 */
namespace DradaLio.Models.Api
{
    public class StretchesRequestDto: ApiBaseRequest
    {
        public StretchesRequestDto()
        {

        }
    }
}
