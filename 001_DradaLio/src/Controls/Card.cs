/*
 * A card view built on PancakeView that exposes text, icon, image, tap command and layout settings
 * as bindable properties for its XAML part to bind against. The constructor loads that XAML and
 * then listens to the card's own property changes, so each change of Text recomputes TextIsEmpty.
 * Icon also depends on Text and reads as null while Text is null or empty. Several change
 * callbacks write the new value back through the matching CLR property, and for TapCommandParam
 * and Icon that write transforms the value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ImTools;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.Controls
{
    [DesignTimeVisible(true)]
    public partial class Card : Xamarin.Forms.PancakeView.PancakeView
    {

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Card), null, BindingMode.OneWay);

        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(Card), 24d, BindingMode.OneWay, propertyChanged: TextFontSizePropertyChanged);

        /// <summary>
        /// The value written back is the one just stored, so TextFontSize keeps the same value.
        /// </summary>
        private static void TextFontSizePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (Card)bindable;
            control.TextFontSize = (double)newvalue;
        }

        /// <summary>
        /// The default of true matches Text's default of null, and the constructor's listener
        /// recomputes this on every Text change.
        /// </summary>
        public static readonly BindableProperty TextIsEmptyProperty =
            BindableProperty.Create(nameof(TextIsEmpty), typeof(bool), typeof(Card), true, BindingMode.OneWay);

        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(Card), null, BindingMode.OneWay);

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(Card), null, BindingMode.OneWay, propertyChanged: TapCommandBindablePropertyChanged);

        public static readonly BindableProperty TapCommandParamProperty =
            BindableProperty.Create(nameof(TapCommandParam), typeof(object), typeof(Card), null, BindingMode.OneWay, propertyChanged: TapCommandParamBindablePropertyChanged);

        /// <summary>
        /// This and the three properties below are private fields, so outside the class they are
        /// reached only through their CLR properties.
        /// </summary>
        static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(Card),
            defaultValue: default(string)
             , defaultBindingMode: BindingMode.OneWay, propertyChanged: IconPropertyChanged);

        static readonly BindableProperty ShowGradientProperty =
            BindableProperty.Create("ShowGradient", typeof(bool), typeof(Card),
            defaultValue: true,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The default is a top margin of 100 with zero on the other sides.
        /// </summary>
        static readonly BindableProperty CustomLabelMarginProperty =
            BindableProperty.Create(nameof(CustomLabelMargin), typeof(Thickness), typeof(Card), new Thickness(0, 100, 0, 0));

        static readonly BindableProperty CustomBorderProperty =
            BindableProperty.Create(nameof(CustomBorder), typeof(Xamarin.Forms.PancakeView.Border), typeof(Card));

        private static void TapCommandBindablePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (Card)bindable;
            control.TapCommand = (ICommand)newvalue;
        }

        /// <summary>
        /// Stores the parameter as its string form. Binding the int 5 stores "5", which raises this
        /// callback again with "5"; its ToString is the same string, so the value settles. Null
        /// stays null.
        /// </summary>
        private static void TapCommandParamBindablePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (Card)bindable;
            control.TapCommandParam = newvalue?.ToString();
        }


        /// <summary>
        /// Reassigns through the Icon setter so every value, including bound ones, gets padded: an
        /// empty string becomes a single space.
        /// </summary>
        private static void IconPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (Card)bindable;
            control.Icon = (string)newvalue;
        }

        public Card()
        {
            // Loads the XAML part of this partial class; the subscription below keeps TextIsEmpty
            // in step with Text for the card's lifetime.
            InitializeComponent();
            this.PropertyChanged += UpdateTextPropertyListener;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        public double VariableCardMainHeadingWhiteTextStyleFontSize
        {
            get
            {
                // MainDisplayInfo.Width is in pixels, so a screen 640 pixels wide or narrower gets
                // a fixed 20. Otherwise the app's resources are searched for the first entry keyed
                // CardMainHeadingWhiteTextStyle. That entry is taken as a Style, and the value of
                // its first Label font-size setter is returned.
                if (DeviceDisplay.MainDisplayInfo.Width <= 640)
                    return 20;
                else
                    return (double)((App.Current as Prism.PrismApplicationBase).Resources.FindFirst(r => r.Key == "CardMainHeadingWhiteTextStyle").Value as Style)
                               .Setters.First(s => s.Property == Label.FontSizeProperty).Value;
            }
        }

        private void UpdateTextPropertyListener(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged fires for every property, including TextIsEmpty itself, so only Text
            // changes pass this check.
            if (e.PropertyName != nameof(this.Text))
                return;


            // Null and "" both count as empty, so setting Text to "" makes TextIsEmpty true.
            TextIsEmpty = String.IsNullOrEmpty(this.Text);
        }


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }


        public string Icon
        {
            get
            {
                // Reads as null whenever Text is null or empty, whatever icon is stored; giving
                // Text a value makes the stored icon readable again.
                if (String.IsNullOrEmpty(Text))
                    return null;
                return (string)GetValue(IconProperty);
            }
            // PadRight(1, ' ') only lengthens strings shorter than one character, so "" becomes "
            // ", "x" is unchanged and null stays null.
            set { SetValue(IconProperty, value?.PadRight(1, ' ')); }
        }


        public bool TextIsEmpty
        {
            get { return (bool)GetValue(TextIsEmptyProperty); }
            set { SetValue(TextIsEmptyProperty, value); }
        }

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool ShowGradient
        {
            get { return (bool)GetValue(ShowGradientProperty); }
            set { SetValue(ShowGradientProperty, value); }
        }

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public object TapCommandParam
        {
            // Holds the string form once the change callback has run, even though the property is
            // typed as object.
            get { return GetValue(TapCommandParamProperty); }
            set { SetValue(TapCommandParamProperty, value); }
        }

        public Thickness CustomLabelMargin
        {
            get { return (Thickness)GetValue(CustomLabelMarginProperty); }
            set { SetValue(CustomLabelMarginProperty, value); }
        }
        public Xamarin.Forms.PancakeView.Border CustomBorder
        {
            get { return (Xamarin.Forms.PancakeView.Border)GetValue(CustomBorderProperty); }
            set { SetValue(CustomBorderProperty, value); }
        }
    }
}
