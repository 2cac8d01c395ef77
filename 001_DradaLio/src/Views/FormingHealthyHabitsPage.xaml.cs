/*
 * Loads the compiled XAML layout, then makes ActiveAteCard readable by screen readers, naming it
 * with its displayed text and adding a localized help explanation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradaLio.ViewModels;


namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormingHealthyHabitsPage: BasePage
    {
        public FormingHealthyHabitsPage()
        {
            InitializeComponent();

            // This must follow InitializeComponent, because ActiveAteCard only exists once the
            // XAML has loaded.
            SetAutomationProperties();
        }

        void SetAutomationProperties()
        {
            ActiveAteCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            // The name is set to the text as it is at construction, so later changes to Text don't
            // update it.
            ActiveAteCard.SetValue(AutomationProperties.NameProperty, ActiveAteCard.Text);
            ActiveAteCard.SetValue(AutomationProperties.HelpTextProperty, DradaLio.Resources.Strings.AccessibilityActiveAteCardExplanation);
        }
    }
}
