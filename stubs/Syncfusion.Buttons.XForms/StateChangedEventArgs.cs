// Stand-in for Syncfusion.XForms.Buttons.StateChangedEventArgs: the new checked state of an SfRadioButton.
using System;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }
}
