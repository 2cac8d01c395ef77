namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class LogoutResponse : ApiResponseBase
    {
    }
}
