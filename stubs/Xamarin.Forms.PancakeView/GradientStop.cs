// Stand-in for Xamarin.Forms.PancakeView.GradientStop and GradientStopCollection: the stops of a PancakeView background gradient.
using System.Collections.Generic;

namespace Xamarin.Forms.PancakeView
{
    public class GradientStop
    {
        public Color Color { get; set; }

        public float Offset { get; set; }
    }

    public class GradientStopCollection : List<GradientStop>
    {
    }
}
