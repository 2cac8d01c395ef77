/*
 * Declares the XamarinExtensions static class, which contains no members.
 */
namespace DradaLio.StaticExtensions
{
    public static class XamarinExtensions
    {
    }
}
