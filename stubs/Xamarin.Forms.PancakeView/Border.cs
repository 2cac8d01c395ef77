// Stand-in for Xamarin.Forms.PancakeView.Border: the border width and colour of a PancakeView.
namespace Xamarin.Forms.PancakeView
{
    public class Border
    {
        public int Thickness { get; set; }

        public Color Color { get; set; }
    }
}
