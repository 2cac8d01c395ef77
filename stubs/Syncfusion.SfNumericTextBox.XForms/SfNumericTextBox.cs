// Stand-in for Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox: a Forms view whose Value raises ValueChanged.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    /// <summary>
    /// A plain view with nothing to type into, so Value changes only through code or a binding.
    /// EnableGroupSeparator and MaximumNumberDecimalDigits are only stored, whereas Syncfusion's
    /// box takes typed input and formats it with them.
    /// </summary>
    public class SfNumericTextBox : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), null, BindingMode.TwoWay);

        public static readonly BindableProperty EnableGroupSeparatorProperty =
            BindableProperty.Create(nameof(EnableGroupSeparator), typeof(bool), typeof(SfNumericTextBox), true);

        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty =
            BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericTextBox), 2);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfNumericTextBox), 14d);

        public event EventHandler<ValueEventArgs> ValueChanged;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool EnableGroupSeparator
        {
            get => (bool)GetValue(EnableGroupSeparatorProperty);
            set => SetValue(EnableGroupSeparatorProperty, value);
        }

        public int MaximumNumberDecimalDigits
        {
            get => (int)GetValue(MaximumNumberDecimalDigitsProperty);
            set => SetValue(MaximumNumberDecimalDigitsProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call pushes the value to a two-way binding's source first, so handlers see it there.
            base.OnPropertyChanged(propertyName);
            if (propertyName == ValueProperty.PropertyName)
            {
                ValueChanged?.Invoke(this, new ValueEventArgs(Value));
            }
        }
    }

    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
