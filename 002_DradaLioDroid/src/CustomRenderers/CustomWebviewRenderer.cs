/*
 * Registers itself as the renderer for every Forms WebView and stops parent views from taking its
 * touch gestures.
 */
using Android.Content;
using Android.Views;
using DradaLio.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebView), typeof(CustomWebviewRenderer))]
namespace DradaLio.Droid.CustomRenderers
{
    class CustomWebviewRenderer : WebViewRenderer
    {
        public CustomWebviewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Asking the parent not to intercept keeps scrolls and swipes inside the page from
            // being taken by an enclosing scroll view.
            Parent.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }
    }
}
