/*
 * Builds a home page with four cards and gives each one screen-reader metadata. Each card is put
 * in the accessibility tree, its spoken name is taken from visible text, and its help text comes
 * from the localized string resources.
 */
using DradaLio.Controls;
using DradaLio.Resources;

namespace DradaLio.Views
{
    public partial class ActiveAteHomePage : BasePage
    {
        public ActiveAteHomePage()
        {
            // Must run before the accessibility setup, because the named cards and labels only
            // exist after this call.
            InitializeComponent();
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            //ActiveAte
            ActiveAteCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            // The name is copied from the text once, at construction, so a later change to that
            // text does not change what a screen reader announces.
            ActiveAteCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, ActiveAteCard.Text);
            ActiveAteCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, Strings.AccessibilityActiveAteCardExplanation);

            //MovementPrograms
            MovementProgramsCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            // This card and the two after it take their names from a separate label, not from the
            // card itself as the first card does.
            MovementProgramsCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, MovementProgramLabel.Text);
            MovementProgramsCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, Strings.AccessibilityMovementProgramsCardExplanation);

            //MicrowaveMoves
            MicrowaveMovesCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            MicrowaveMovesCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, MicrowaveMovesLabel.Text);
            MicrowaveMovesCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, Strings.AccessibilityMicrowaveMovesCardExplanation);

            //Stretches
            StretchesCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            StretchesCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, StretcheLabel.Text);
            StretchesCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, Strings.AccessibilityStretchesCardExplanation);
        }
    }
}
