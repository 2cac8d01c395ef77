// Stand-in for Syncfusion.XForms.Buttons.SfRadioGroup and SfRadioGroupKey: a stack of radio buttons of which one is checked, and a shared group key.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfRadioGroup : StackLayout
    {
    }

    public class SfRadioGroupKey
    {
    }
}
