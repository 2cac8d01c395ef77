using Xamarin.Forms;

namespace DradaLio.Controls
{
    /// <summary>
    /// An Editor drawn without its platform border and underline; the Android head's
    /// BorderlessEditorRenderer does the drawing.
    /// </summary>
    public class BorderlessEditor : Editor
    {
    }
}
