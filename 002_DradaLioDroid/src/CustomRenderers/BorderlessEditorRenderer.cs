/*
 * Strips the native Android editor of its background, margins and padding, so a Forms Editor draws
 * without the default underline or inset.
 */
using Android.Content;
using Android.Views;
using DradaLio.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EditorRenderer = Xamarin.Forms.Platform.Android.EditorRenderer;

namespace DradaLio.Droid.CustomRenderers;

public class BorderlessEditorRenderer : EditorRenderer
{
    protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
    {
        base.OnElementChanged(e);

        // Styling is applied only when the renderer is first attached, not when it is moved to
        // another element.
        if (e.OldElement != null)
            return;

        Control.Background = null;

        ViewGroup.MarginLayoutParams lp = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

        lp.SetMargins(0, 0, 0, 0);

        this.LayoutParameters = lp;
        Control.LayoutParameters = lp;


        Control.SetPadding(0, 0, 0, 0);
        this.SetPadding(0, 0, 0, 0);
    }
}
