// Stand-in for the Xamarin.CommunityToolkit.Extensions namespace, which the app imports without using a member.
namespace Xamarin.CommunityToolkit.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
