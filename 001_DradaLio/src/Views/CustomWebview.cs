/*
 * Subclasses the Xamarin.Forms WebView without adding any behavior, so it acts exactly like
 * WebView.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public class CustomWebview : WebView
    {
        public CustomWebview()
        {

        }
    }
}
