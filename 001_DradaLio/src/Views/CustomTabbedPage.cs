/*
 * Subclasses the Xamarin.Forms TabbedPage without adding any behavior, so it acts exactly like
 * TabbedPage.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage()
        {

        }
    }
}
