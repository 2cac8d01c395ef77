/*
 * Code-behind for a XAML page derived from BasePage.
 */
namespace DradaLio.Views
{
    public partial class WeightLossGoalWeightPage : BasePage
    {
        public WeightLossGoalWeightPage()
        {
            // Builds the page from its XAML markup.
            InitializeComponent();
        }
    }
}
