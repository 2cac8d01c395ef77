// Stand-in for the FFImageLoading and FFImageLoading.Cache namespaces, which the app imports without using a member.
namespace FFImageLoading
{
    internal static class NamespaceMarker
    {
    }
}

namespace FFImageLoading.Cache
{
    internal static class NamespaceMarker
    {
    }
}
