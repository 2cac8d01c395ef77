// Stand-in for Syncfusion.SfRangeSlider.XForms.SfRangeSlider: a Forms view holding a two-way Value between Minimum and Maximum and the look the app sets.
using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum SnapsTo
    {
        None,
        Ticks
    }

    public enum TickPlacement
    {
        None,
        Inline,
        Outside
    }

    public enum ValuePlacement
    {
        BottomRight,
        Outside
    }

    public enum LabelPlacement
    {
        Inline,
        Outside
    }

    public class SfRangeSlider : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRangeSlider), 0d, BindingMode.TwoWay);

        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfRangeSlider), 0d);

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfRangeSlider), 100d);

        public static readonly BindableProperty StepFrequencyProperty =
            BindableProperty.Create(nameof(StepFrequency), typeof(double), typeof(SfRangeSlider), 1d);

        public static readonly BindableProperty TickFrequencyProperty =
            BindableProperty.Create(nameof(TickFrequency), typeof(double), typeof(SfRangeSlider), 1d);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfRangeSlider), Orientation.Horizontal);

        public static readonly BindableProperty SnapsToProperty =
            BindableProperty.Create(nameof(SnapsTo), typeof(SnapsTo), typeof(SfRangeSlider), SnapsTo.None);

        public static readonly BindableProperty TickPlacementProperty =
            BindableProperty.Create(nameof(TickPlacement), typeof(TickPlacement), typeof(SfRangeSlider), TickPlacement.Inline);

        public static readonly BindableProperty ValuePlacementProperty =
            BindableProperty.Create(nameof(ValuePlacement), typeof(ValuePlacement), typeof(SfRangeSlider), ValuePlacement.BottomRight);

        public static readonly BindableProperty LabelPlacementProperty =
            BindableProperty.Create(nameof(LabelPlacement), typeof(LabelPlacement), typeof(SfRangeSlider), LabelPlacement.Inline);

        public static readonly BindableProperty ShowRangeProperty =
            BindableProperty.Create(nameof(ShowRange), typeof(bool), typeof(SfRangeSlider), true);

        public static readonly BindableProperty ShowValueLabelProperty =
            BindableProperty.Create(nameof(ShowValueLabel), typeof(bool), typeof(SfRangeSlider), false);

        public static readonly BindableProperty KnobColorProperty =
            BindableProperty.Create(nameof(KnobColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty LabelColorProperty =
            BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty TrackColorProperty =
            BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty TrackSelectionColorProperty =
            BindableProperty.Create(nameof(TrackSelectionColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        /// <summary>
        /// Value changes here only when code or its two-way binding sets it, and it is stored as
        /// given, with no clamping to Minimum and Maximum and no snapping to steps or ticks; the
        /// Syncfusion control also changes it as the user drags the thumb.
        /// </summary>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double StepFrequency
        {
            get => (double)GetValue(StepFrequencyProperty);
            set => SetValue(StepFrequencyProperty, value);
        }

        public double TickFrequency
        {
            get => (double)GetValue(TickFrequencyProperty);
            set => SetValue(TickFrequencyProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public SnapsTo SnapsTo
        {
            get => (SnapsTo)GetValue(SnapsToProperty);
            set => SetValue(SnapsToProperty, value);
        }

        public TickPlacement TickPlacement
        {
            get => (TickPlacement)GetValue(TickPlacementProperty);
            set => SetValue(TickPlacementProperty, value);
        }

        public ValuePlacement ValuePlacement
        {
            get => (ValuePlacement)GetValue(ValuePlacementProperty);
            set => SetValue(ValuePlacementProperty, value);
        }

        public LabelPlacement LabelPlacement
        {
            get => (LabelPlacement)GetValue(LabelPlacementProperty);
            set => SetValue(LabelPlacementProperty, value);
        }

        public bool ShowRange
        {
            get => (bool)GetValue(ShowRangeProperty);
            set => SetValue(ShowRangeProperty, value);
        }

        public bool ShowValueLabel
        {
            get => (bool)GetValue(ShowValueLabelProperty);
            set => SetValue(ShowValueLabelProperty, value);
        }

        public Color KnobColor
        {
            get => (Color)GetValue(KnobColorProperty);
            set => SetValue(KnobColorProperty, value);
        }

        public Color LabelColor
        {
            get => (Color)GetValue(LabelColorProperty);
            set => SetValue(LabelColorProperty, value);
        }

        public Color TrackColor
        {
            get => (Color)GetValue(TrackColorProperty);
            set => SetValue(TrackColorProperty, value);
        }

        public Color TrackSelectionColor
        {
            get => (Color)GetValue(TrackSelectionColorProperty);
            set => SetValue(TrackSelectionColorProperty, value);
        }
    }
}
