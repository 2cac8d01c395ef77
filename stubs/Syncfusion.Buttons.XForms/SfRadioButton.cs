// Stand-in for Syncfusion.XForms.Buttons.SfRadioButton: a Forms view whose IsChecked raises StateChanged and CheckedChanged and unchecks the rest of its group.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A bare view with no drawing of its own, so Text, ControlType and the color and font
    /// properties only hold values, unlike Syncfusion's control, which renders the button and its
    /// label.
    /// </summary>
    public class SfRadioButton : View
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfRadioButton), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadioButton));

        public static readonly BindableProperty GroupKeyProperty =
            BindableProperty.Create(nameof(GroupKey), typeof(object), typeof(SfRadioButton));

        public static readonly BindableProperty ControlTypeProperty =
            BindableProperty.Create(nameof(ControlType), typeof(string), typeof(SfRadioButton));

        public static readonly BindableProperty UncheckedButtonColorProperty =
            BindableProperty.Create(nameof(UncheckedButtonColor), typeof(Color), typeof(SfRadioButton), Color.Default);

        public static readonly BindableProperty FontColorProperty =
            BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SfRadioButton), Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfRadioButton), 14d);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfRadioButton));

        private static readonly List<WeakReference<SfRadioButton>> _keyedButtons = new List<WeakReference<SfRadioButton>>();

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// A literal string or an <see cref="SfRadioGroupKey"/>; checked buttons with an equal key uncheck each other.
        /// </summary>
        public object GroupKey
        {
            get => GetValue(GroupKeyProperty);
            set => SetValue(GroupKeyProperty, value);
        }

        public string ControlType
        {
            get => (string)GetValue(ControlTypeProperty);
            set => SetValue(ControlTypeProperty, value);
        }

        public Color UncheckedButtonColor
        {
            get => (Color)GetValue(UncheckedButtonColorProperty);
            set => SetValue(UncheckedButtonColorProperty, value);
        }

        public Color FontColor
        {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call pushes the state to a two-way binding's source first; the rest of the
            // group is unchecked before this button's own events are raised.
            base.OnPropertyChanged(propertyName);
            if (propertyName != IsCheckedProperty.PropertyName)
            {
                return;
            }

            var isChecked = IsChecked;
            if (isChecked == true)
            {
                UncheckOthers();
            }

            StateChanged?.Invoke(this, new StateChangedEventArgs(isChecked));
            CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(isChecked == true));
        }

        private void UncheckOthers()
        {
            var others = new List<SfRadioButton>();
            if (Parent is SfRadioGroup group)
            {
                foreach (var child in group.Children)
                {
                    if (child is SfRadioButton button)
                    {
                        others.Add(button);
                    }
                }
            }

            if (GroupKey != null)
            {
                lock (_keyedButtons)
                {
                    _keyedButtons.RemoveAll(reference => !reference.TryGetTarget(out _));
                    if (!_keyedButtons.Exists(reference => reference.TryGetTarget(out var button) && button == this))
                    {
                        _keyedButtons.Add(new WeakReference<SfRadioButton>(this));
                    }

                    foreach (var reference in _keyedButtons)
                    {
                        if (reference.TryGetTarget(out var button) && Equals(button.GroupKey, GroupKey))
                        {
                            others.Add(button);
                        }
                    }
                }
            }

            foreach (var other in others)
            {
                if (other != this && other.IsChecked == true)
                {
                    other.IsChecked = false;
                }
            }
        }
    }
}
