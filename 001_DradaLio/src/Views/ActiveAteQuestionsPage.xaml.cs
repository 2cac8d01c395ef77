using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteQuestionsPage : BasePage {
        public ActiveAteQuestionsPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Selecting an option also unchecks the previous one and raises this handler for it, so
        /// only the button that became checked is recorded.
        /// </summary>
        private void radioButton_StateChanged(object sender, StateChangedEventArgs e) {
            SfRadioButton radioButton = (SfRadioButton)sender;
            if (radioButton.IsChecked.Value) {
                // The button's text overwrites any earlier value under this preference key and
                // persists across app restarts.
                Preferences.Set("LastSelectedRadioBtn", radioButton.Text);
            }
        }

        protected override bool OnBackButtonPressed() {
            // Clears this preference before the default back-button handling runs.
            Preferences.Remove("HasModalNavigationBeenInitiated");
            return base.OnBackButtonPressed();
        }
    }
}
