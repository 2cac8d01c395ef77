// Stand-in for Android.Views, Android.Widget, Android.Graphics(.Drawables), and the Android.Media
// and Android.Webkit namespaces: only what the head's renderers call. Nothing is ever drawn.
using Android.Content;

namespace Android.Views
{
    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class MotionEvent
    {
    }

    public class View
    {
        public View()
        {
        }

        public View(Context context)
        {
        }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>A stand-in view is never attached, so it has no parent.</summary>
        public IViewParent Parent => null;

        public void SetBackground(Android.Graphics.Drawables.Drawable background)
        {
            Background = background;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            return false;
        }
    }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup()
        {
        }

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>A stand-in view group has no children.</summary>
        public View GetChildAt(int index)
        {
            return null;
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public class LayoutParams
        {
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source)
            {
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
    }

    public class RelativeLayout : Android.Views.ViewGroup
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class GradientDrawable : Drawable
    {
        public void SetStroke(int width, Android.Graphics.Color color)
        {
        }
    }
}

namespace Android.Media
{
    /// <summary>Only marks the namespace, which the head imports without using.</summary>
    public class AudioManager
    {
    }
}

namespace Android.Webkit
{
    /// <summary>The native control under a WebViewRenderer; also marks the imported namespace.</summary>
    public class WebView : Android.Views.View
    {
    }
}
