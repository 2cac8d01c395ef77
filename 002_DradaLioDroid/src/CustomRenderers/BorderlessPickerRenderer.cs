/*
 * Draws Forms Pickers over a drawable with no fill and a zero-width transparent stroke, which
 * hides the default Android underline.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using DradaLio.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PickerRenderer = Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer;

namespace DradaLio.Droid.CustomRenderers
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // The native control may not exist yet, and without it there is nothing to restyle.
            if (this.Control != null)
            {
                var gd = new GradientDrawable();
                gd.SetStroke(0, Android.Graphics.Color.Transparent);
                Control.SetBackground(gd);
            }
        }
    }
}
