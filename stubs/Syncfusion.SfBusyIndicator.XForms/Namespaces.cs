// Stand-in for the Syncfusion.XForms.BusyIndicator namespace, which WorkOutVideoPage.xaml.cs imports without using a member.
namespace Syncfusion.XForms.BusyIndicator
{
    internal static class NamespaceMarker
    {
    }
}
