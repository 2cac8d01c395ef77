/*
 * Shows a front and a side photo loaded from file paths, with one shared date caption. Binding a
 * PhotoDetail to FrontPhoto or SidePhoto runs a static change callback. That callback loads the
 * file into the matching Image, raises the matching visibility flag and fills the caption if it is
 * still blank. Date can also fill the caption, so whichever of a photo or a non-default date
 * arrives first decides its text, and later values leave it alone.
 */
using DradaLio.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoPairView : ContentView
    {
        private static void FrontPhotoPropertyChanged(
            BindableObject bindable, object oldvalue, object newvalue)
        {
            // Clearing the property is ignored, so the image, its visibility flag and the caption
            // keep what the last photo set.
            if (newvalue == null)
            {
                return;
            }

            var photoPair = (PhotoPairView)bindable;
            var photo = (PhotoDetail)newvalue;
            // The change callback runs after the store already holds newvalue, so this check
            // normally finds them equal and skips a second SetValue on the same property.
            if (photoPair.FrontPhoto == null || photoPair.FrontPhoto != photo)
            {
                photoPair.FrontPhoto = photo;
            }

            photoPair.FrontPhotoImage.Source = new FileImageSource()
            {
                File = photo.Path
            };

            photoPair.FrontPhotoVisible = true;

            // The caption is filled first-come: if a front photo arrives while the caption is
            // empty, its CreatedOnString is written, and a side photo arriving later sees
            // non-blank text and leaves it.
            if (string.IsNullOrWhiteSpace(photoPair.DateLabel.Text))
            {
                photoPair.DateLabel.Text = photo.CreatedOnString;
            }
        }

        public PhotoDetail FrontPhoto
        {
            get => (PhotoDetail)GetValue(FrontPhotoProperty);
            set => SetValue(FrontPhotoProperty, value);
        }

        public static readonly BindableProperty FrontPhotoProperty =
            BindableProperty.Create(
                // property name
                nameof(FrontPhoto),
                // return type of property
                typeof(PhotoDetail),
                // declaring type of the property
                typeof(PhotoPairView),
                default(PhotoDetail),
                BindingMode.TwoWay,
                null,
                FrontPhotoPropertyChanged
            );


        /// <summary>
        /// Mirrors the front photo callback, targeting SidePhotoImage and SidePhotoVisible while
        /// sharing the same DateLabel.
        /// </summary>
        private static void SidePhotoPropertyChanged(
            BindableObject bindable, object oldvalue, object newvalue)
        {
            if (newvalue == null)
            {
                return;
            }

            var photoPair = (PhotoPairView)bindable;
            var photo = (PhotoDetail)newvalue;
            if (photoPair.SidePhoto == null || photoPair.SidePhoto != photo)
            {
                photoPair.SidePhoto = photo;
            }

            photoPair.SidePhotoImage.Source = new FileImageSource()
            {
                File = photo.Path
            };

            photoPair.SidePhotoVisible = true;

            if (string.IsNullOrWhiteSpace(photoPair.DateLabel.Text))
            {
                photoPair.DateLabel.Text = photo.CreatedOnString;
            }
        }

        public PhotoDetail SidePhoto
        {
            get => (PhotoDetail)GetValue(SidePhotoProperty);
            set => SetValue(SidePhotoProperty, value);
        }

        public static readonly BindableProperty SidePhotoProperty =
            BindableProperty.Create(
                // property name
                nameof(SidePhoto),
                // return type of property
                typeof(PhotoDetail),
                // declaring type of the property
                typeof(PhotoPairView),
                default(PhotoDetail),
                BindingMode.TwoWay,
                null,
                SidePhotoPropertyChanged
            );

        /// <summary>
        /// Only the side photo callback sets this, and only to true; nothing in this class resets
        /// it to false when SidePhoto is cleared.
        /// </summary>
        public bool SidePhotoVisible
        {
            get => (bool)GetValue(SidePhotoVisibleProperty);
            set => SetValue(SidePhotoVisibleProperty, value);
        }

        public static readonly BindableProperty SidePhotoVisibleProperty =
            BindableProperty.Create(
                // property name
                nameof(SidePhotoVisible),
                // return type of property
                typeof(bool),
                // declaring type of the property
                typeof(PhotoPairView),
                null,
                BindingMode.TwoWay
            );

        /// <summary>
        /// Raised to true by the front photo callback alone, with no reset here when FrontPhoto is
        /// cleared.
        /// </summary>
        public bool FrontPhotoVisible
        {
            get => (bool)GetValue(FrontPhotoVisibleProperty);
            set => SetValue(FrontPhotoVisibleProperty, value);
        }

        public static readonly BindableProperty FrontPhotoVisibleProperty =
            BindableProperty.Create(
                // property name
                nameof(FrontPhotoVisible),
                // return type of property
                typeof(bool),
                // declaring type of the property
                typeof(PhotoPairView),
                null,
                BindingMode.TwoWay
            );

        private static void DatePropertyChanged(
            BindableObject bindable, object oldvalue, object newvalue)
        {
            // A default DateTime is treated as no date and leaves the caption untouched.
            var date = (DateTime)newvalue;
            if (date == default)
            {
                return;
            }

            var label = ((PhotoPairView)bindable).DateLabel;
            // Unlike the photo callbacks, which also treat whitespace as blank, this checks only
            // for null. An empty or whitespace caption therefore blocks the date while still
            // letting a photo overwrite it.
            if (label.Text == null)
            {
                // Formats with the current culture's long date pattern.
                label.Text = date.ToLongDateString();
            }
        }

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(
                // property name
                nameof(Date),
                // return type of property
                typeof(DateTime),
                // declaring type of the property
                typeof(PhotoPairView),
                null,
                BindingMode.TwoWay,
                null,
                DatePropertyChanged
            );

        public PhotoPairView()
        {
            // Populates FrontPhotoImage, SidePhotoImage and DateLabel, which every change callback
            // dereferences, so it must run before any property on this instance is assigned.
            InitializeComponent();

            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
        }
    }
}
